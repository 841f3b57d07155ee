/*
 * Builds the shop carousel from the equipment catalogue. UpdateShop creates one item per candidate
 * tool. FilterSortItems then marks each item from the saved game data as owned, locked by
 * reputation, affordable or too expensive, destroys those whose neighbourhood is too low, and
 * sorts the rest. The old pages are destroyed and the new ones added to the HorizontalScrollSnap.
 * OnEnable must run before UpdateShop, because it creates the list that UpdateShop clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace NeighborhoodScene
{
	public class ShopScreen : MonoBehaviour
	{
		/// <summary>
		/// Set by the first Awake; a later copy destroys its own GameObject, so Instance keeps
		/// pointing at the first one, which shop items use to remove their own page.
		/// </summary>
		static ShopScreen _instance;
		public static ShopScreen Instance { get { return _instance; } }

		public GameObject itemList;
		public Text backButtonText;

		List<ShopItemBase> availableItems;
		private bool initialized = false;

		private void Awake ()
		{
			Debug.Log ("awake called");
			if (_instance != null && _instance != this) {
				Destroy (this.gameObject);
				return;
			} else {
				_instance = this;
			}
		}

		public void OnEnable ()
		{
			if (!initialized) {
				availableItems = new List<ShopItemBase> ();
				initialized = true;
				backButtonText.text = Local.Instance.Value ("back");
			}
		}

		/// <summary>
		/// Checks run in priority order and the first match wins: owned, then neighbourhood too low
		/// (HIDDEN), then too little reputation, then affordable or not. With money 200, an
		/// unowned, unlocked item priced 300 becomes NO_MONEY, but if it is in equipmentList it is
		/// OWNED whatever its price.
		/// </summary>
		public List<ShopItemBase> FilterSortItems(List<ShopItemBase> list) {

			// Set states
			foreach (ShopItemBase item in list) {
				
				if (Persistence.GameData.equipmentList.Contains (item.Item.denomination)) {
					item.State = ShopItemBase.ShopItemState.OWNED;
					continue;
				}

				if (Persistence.GameData.neighborhood < item.Item.minNeighborhood) {
					item.State = ShopItemBase.ShopItemState.HIDDEN;
					continue;
				}

				if (Persistence.GameData.reputation < item.Item.minimumReputation) { 
					item.State = ShopItemBase.ShopItemState.NO_REPUTATION;
					continue;
				}

				if (Persistence.GameData.money >= item.Item.Price) {
					item.State = ShopItemBase.ShopItemState.AVAILABLE;
					continue;
				}

				if (Persistence.GameData.money < item.Item.Price) {
					item.State = ShopItemBase.ShopItemState.NO_MONEY;
					continue;
				}
			}

			// HIDDEN items leave the list and their GameObjects are destroyed here, so they never
			// become pages.
			List<ShopItemBase> removedItems = list.FindAll(i => i.State == ShopItemBase.ShopItemState.HIDDEN);

			removedItems.ForEach(it => { list.Remove(it); Destroy(it.gameObject);});

			// OrderBy is a stable sort and each call re-sorts the whole sequence, so the last key
			// wins: items group by payment first, then State, then Price, and order only breaks
			// the remaining ties.
			list = list.OrderBy(i => i.Item.order).OrderBy(i => i.Item.Price).OrderBy(i => i.State).OrderBy(i => i.Item.payment).ToList();
			return list;
		}

		public void UpdateShop ()
		{
			availableItems.Clear ();
			// Crowbar and BlowTorch are always listed. Each tiered tool below lists the highest
			// owned tier plus every tier above it, so owning LockPick2 lists LockPick2 (marked
			// OWNED) and LockPick3 but not LockPick1.
			availableItems.Add (CreateShopItem (GameRules.Crowbar));
			availableItems.Add (CreateShopItem (GameRules.BlowTorch));

			// Look pick lvl 3
			if (Persistence.GameData.equipmentList.Contains (GameRules.LockPick3.denomination)) {
				availableItems.Add (CreateShopItem (GameRules.LockPick3));
			} else if (Persistence.GameData.equipmentList.Contains (GameRules.LockPick2.denomination)) {
				// Look pick lvl 2
				availableItems.Add (CreateShopItem (GameRules.LockPick2));
				availableItems.Add (CreateShopItem (GameRules.LockPick3));
			} else {
				// Look pick lvl 1
				availableItems.Add (CreateShopItem (GameRules.LockPick1));
				availableItems.Add (CreateShopItem (GameRules.LockPick2));
				availableItems.Add (CreateShopItem (GameRules.LockPick3));
			}

			// Safe box lvl 2
			if (Persistence.GameData.equipmentList.Contains (GameRules.SafeBoxKit2.denomination)) {
				availableItems.Add (CreateShopItem (GameRules.SafeBoxKit2));
			} else {
				// Safe box lvl 1
				availableItems.Add (CreateShopItem (GameRules.SafeBoxKit1));
				availableItems.Add (CreateShopItem (GameRules.SafeBoxKit2));
			}

            // Backpack lvl 3
            if (Persistence.GameData.equipmentList.Contains(GameRules.Backpack3.denomination)) {
                availableItems.Add(CreateShopItem(GameRules.Backpack3));
            } else if (Persistence.GameData.equipmentList.Contains(GameRules.Backpack2.denomination)) {
                // Backpack lvl 2
                availableItems.Add(CreateShopItem(GameRules.Backpack2));
                availableItems.Add(CreateShopItem(GameRules.Backpack3));
            } else {
                // Backpack lvl 1
                availableItems.Add(CreateShopItem(GameRules.Backpack1));
                availableItems.Add(CreateShopItem(GameRules.Backpack2));
                availableItems.Add(CreateShopItem(GameRules.Backpack3));
            }

            // Boots lvl 2
            if (Persistence.GameData.equipmentList.Contains (GameRules.Boots2.denomination)) {
				availableItems.Add (CreateShopItem (GameRules.Boots2));
			} else {
				// Boots lvl 1
				availableItems.Add (CreateShopItem (GameRules.Boots1));
				availableItems.Add (CreateShopItem (GameRules.Boots2));
			}

			availableItems.Add (CreateShopItem (GameRules.AlarmKit));
			availableItems.Add (CreateShopItem (GameRules.Bribe));

			if (WhistleAvailable ())
				availableItems.Add (CreateShopItem (GameRules.Whistle));

            // The inside job needs ads enabled, night 3 or later, and two nights since the last
            // reward: with lastInsideJobNight 4 it is hidden on night 5 and shown on night 6.
            if (GameRules.ENABLE_ADS 
                && Persistence.GameData.night >= 3 
                && Persistence.GameData.night - Persistence.GameData.lastInsideJobNight >= 2) {
                availableItems.Add(CreateShopItem(GameRules.InsideJob));
            }

            availableItems = FilterSortItems(availableItems);

            // Every call instantiates fresh items, so the previous pages must be cleared before
            // the new ones are added.
            RemoveAllItems();
			foreach (ShopItemBase it in availableItems) {

				AddItem (it);
			}
		}

		void JumpToPage (int index)
		{
			GetComponentInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>().GoToScreen(index);
		}

		/// <summary>
		/// RemoveAllChildren hands back the detached pages; destroying them keeps old items from
		/// piling up across rebuilds.
		/// </summary>
		public void RemoveAllItems ()
		{
			GameObject[] childs;
			GetComponentInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>().RemoveAllChildren(out childs);
			foreach (GameObject child in childs) {
				Destroy(child);
			}
		}

		/// <summary>
		/// Removes whichever page the scroll snap is showing; the inside-job reward handler relies
		/// on that being the item just clicked.
		/// </summary>
		public void RemoveCurrentItem()
		{
			var scrollSnap = GetComponentInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
			var itemIndex = scrollSnap.CurrentPage;
			scrollSnap.RemoveChild(itemIndex, out GameObject child);
			// Destroy takes effect at the end of the frame, so the page is deactivated first to
			// hide it at once.
			child.SetActive(false);
			Destroy(child);
		}

		/// <summary>
		/// Matches by Equipment reference and counts on GetComponentsInChildren returning items in
		/// the scroll snap's child order, so the counter is the child index; with no match nothing
		/// is removed.
		/// </summary>
		public void RemoveItem (Equipment e)
		{
			var scrollSnap = GetComponentInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
			int childIndex = 0;
			foreach (ShopItemBase it in scrollSnap.GetComponentsInChildren<ShopItemBase>()) {
				if (it.Item == e) {
					scrollSnap.RemoveChild(childIndex, out GameObject child);
					child.SetActive(false);
					Destroy(child);
					return;
				}
				childIndex++;
			}
		}

		public void AddItem (ShopItemBase item)
		{
			GetComponentInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>().AddChild(item.gameObject);
		}

		public ShopItemBase CreateShopItem (Equipment item)
		{

			ShopItemBase newItem;
			// VIDEO payments get the rewarded-video prefab; REGULAR and any other value get the
			// plain shop item.
			switch (item.payment) {
			case Equipment.Payment.VIDEO:
				newItem = Instantiate(Resources.Load<VideoRewardedItem>("Prefabs/Shop/VideoRewardedItem"));				
				break;
			case Equipment.Payment.REGULAR:
			default:
				newItem = Instantiate(Resources.Load<ShopItem>("Prefabs/Shop/ShopItem"));
				break;
			}

			newItem.Item = item;

			return newItem;
		}

		public bool WhistleAvailable ()
		{
			// Removed until better implemented
			return false;
		}

		public void OnChangeSelection() {
			SoundManager.Instance.PlayFx ("swoosh");
		}
	}
}

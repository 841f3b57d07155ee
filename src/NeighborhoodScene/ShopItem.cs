/*
 * Shows one shop entry and handles its purchase. Each frame, Update works out the entry's state
 * from the player's saved equipment, reputation and money. RefreshGUI redraws the icon, texts and
 * buy button to match that state. OnClick charges the price, logs an analytics sink event and
 * applies the item's effect: one-off items close the shop, and the rest join the equipment list.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using static Persistence;

namespace NeighborhoodScene {
public class ShopItem : ShopItemBase {

    public Sprite buttonEnabled;
    public Sprite buttonDisabled;
    public Text unavailableText;

    public Color textColorAvailable;
    public Color textColorUnavailable;

    /// <summary>
    /// Checks run in priority order: ownership, then reputation, then money. For example, an
    /// unowned item with reputation 3 against a minimum of 5 shows NO_REPUTATION even when money is
    /// also short.
    /// </summary>
    void Update(){
        if ( Item != null) {
            ShopItemState itemState;
            if ( GameData.equipmentList.Contains(Item.denomination) ) itemState = ShopItemState.OWNED;
            else if ( GameData.reputation < Item.minimumReputation ) itemState = ShopItemState.NO_REPUTATION;
            else if ( GameData.money < Item.Price ) itemState = ShopItemState.NO_MONEY;
            else itemState = ShopItemState.AVAILABLE;
            
            // State is assigned only when the derived value differs, not every frame.
            if (State != itemState) {
                State = itemState;
            }
        }
    }

    public override void RefreshGUI() {
        // The sprite is loaded from a Resources path stored on the item, and the title and
        // description are keys into the localization table.
        iconImage.sprite = Resources.Load<Sprite>(Item.spritePath);
        itemTitleText.text = Local.Instance.Value(Item.name);
        itemDescriptionText.text = Local.Instance.Value(Item.description);
        // The label joins the uppercased localized word with the price, so a localized "buy" and a
        // price of 150 give "BUY 150".
        button.GetComponentInChildren<Text>().text = Local.Instance.Value("buy").ToUpper() + " " + Item.Price.ToString();
        switch (State) {
        case ShopItemState.AVAILABLE:
            iconImage.color = Color.white;
            itemTitleText.gameObject.SetActive( true );
            itemDescriptionText.text = Local.Instance.Value(Item.description);
            button.gameObject.SetActive( true );
            button.GetComponent<Button>().interactable = true;
            button.GetComponent<Image>().sprite = buttonEnabled;
            foreach ( Text t in button.GetComponentsInChildren<Text>() )
                t.color = textColorAvailable;
            unavailableText.gameObject.SetActive( false );
            
            break;

        case ShopItemState.NO_MONEY:
            iconImage.color = Color.white;
            itemTitleText.gameObject.SetActive( true );
            itemDescriptionText.text = Local.Instance.Value(Item.description);
            button.gameObject.SetActive( true );
            button.GetComponent<Button>().interactable = false;
            button.GetComponent<Image>().sprite = buttonDisabled;
            foreach ( Text t in button.GetComponentsInChildren<Text>() )
                t.color = textColorUnavailable;
            unavailableText.gameObject.SetActive( false );
            break;

        // Items above the player's reputation are hidden: black silhouette, no title, a "???"
        // description and no buy button.
        case ShopItemState.NO_REPUTATION:
            iconImage.color = Color.black;
            itemTitleText.gameObject.SetActive( false );
            itemDescriptionText.text = "???";
            button.gameObject.SetActive( false );
            unavailableText.text = Local.Instance.Value("not_enough_reputation");
            unavailableText.gameObject.SetActive( true );
            
            break;

        // Owned entries keep the title and description set above but lose the button, so they
        // cannot be bought again.
        case ShopItemState.OWNED:
            iconImage.color = Color.white;
            button.gameObject.SetActive( false );
            unavailableText.gameObject.SetActive( false );
            break;
        };
    }

    public override void OnClick()
    {
        Debug.Log("Buy item " + Item);

        SoundManager.Instance.PlayFx("ding");

        // Affordability is enforced by the button, which is interactable only in AVAILABLE, and
        // that state needs money of at least the price.
        GameData.money -= Item.Price;

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", Item.Price, "Shop" , Item.denomination);

        // Bribe and whistle never enter the equipment list; they are removed from the shop, which
        // then closes.
        if (Item == GameRules.Bribe) {
            GameData.bribesBuyed++;
            // HEAT_REDUCED_BRIBE is multiplied by MAX_HEAT, so it acts as a fraction of the heat
            // ceiling.
            NeighborhoodGame.Instance.ReduceHeat(GameRules.HEAT_REDUCED_BRIBE * GameRules.MAX_HEAT);
            ShopScreen.Instance.RemoveCurrentItem();
            NeighborhoodGame.Instance.CloseShop();
        } else if (Item == GameRules.Whistle) {
            NeighborhoodGame.Instance.DiscoverStarredHouse(GameData.neighborhood);
            ShopScreen.Instance.RemoveCurrentItem();
            NeighborhoodGame.Instance.CloseShop();
        } else {
            // Boots set the speed multiplier, and higher tiers remove the lower tiers from the
            // shop.
            if (Item == GameRules.Boots1) {
                GameData.speedMultiplier = GameRules.BOOTS1_SPEED_MULTIPLIER;
            } else if (Item == GameRules.Boots2) {
                GameData.speedMultiplier = GameRules.BOOTS2_SPEED_MULTIPLIER;
            } else if (Item == GameRules.Backpack2) {
                ShopScreen.Instance.RemoveItem(GameRules.Backpack1);
            } else if (Item == GameRules.Backpack3) {
                ShopScreen.Instance.RemoveItem(GameRules.Backpack1);
                ShopScreen.Instance.RemoveItem(GameRules.Backpack2);
            } else if (Item == GameRules.SafeBoxKit2) {
                ShopScreen.Instance.RemoveItem(GameRules.SafeBoxKit1);
            } else if (Item == GameRules.LockPick2) {
                ShopScreen.Instance.RemoveItem(GameRules.LockPick1);
            } else if (Item == GameRules.LockPick3) {
                ShopScreen.Instance.RemoveItem(GameRules.LockPick1);
                ShopScreen.Instance.RemoveItem(GameRules.LockPick2);
            }

            // Adding the denomination makes the next Update report OWNED for this item.
            GameData.equipmentList.Add(Item.denomination);
        }

        Hud.Instance.UpdateHud();
    }
}
}

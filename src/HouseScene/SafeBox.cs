/*
 * Works as a lockable container that, during a heist, either walks the player over to it or, once
 * the player is in range, offers tool buttons for opening it. Each safe starts locked. A click
 * while locked builds a context panel from the player's owned equipment, or from every tool in god
 * mode. If the panel has no buttons, it plays an error sound, shows a dialog and discards the
 * panel. Static helpers roll a security level and instantiate a matching safe for a placeholder.
 */
using UnityEngine;

namespace HouseScene {
	public class SafeBox : Container {
		public enum SecurityLevel {
			EASY,
			HARD
		};

		public SecurityLevel level;

		void Awake() {
			
		}

		// Use this for initialization
		void Start () {
			state = State.LOCKED;
		}
		
		// Update is called once per frame
		void Update() {

		}

		public override void OnMouseUpAsButton() {
			if (Persistence.GameData.gameState != Persistence.State.HEIST) {
				return;
			}

			// When the player is out of range, the click only moves the player and records this
			// safe as the target object.
			if (!playerInRange) {
				SoundManager.Instance.PlayFx("click");
				Player.Instance.MoveTo(transform.parent.position);
				Player.Instance.targetObject = gameObject;
				Utils.HighlightObject(gameObject, Color.white, 0.5f, false);
				return;
			} else {
				UserInteraction();
			}		
		}

		override public void UserInteraction() {
			Player.Instance.Stop();

			// Checking for a null panel stops repeated clicks from stacking panels, and an
			// unlocked safe ignores the click.
			if (state == State.LOCKED && contextButtonsPanel == null) {
				Hud.Instance.ShowFloatingText(Local.Instance.Value("locked"), (Vector2)Player.Instance.transform.position + new Vector2(0f, 1.5f));

				contextButtonsPanel = CreateContextButtonPanel();

				if (contextButtonsPanel.GetButtons().Length > 0) {
					contextButtonsPanel.Show();
				} else { 
					SoundManager.Instance.PlayFx("error");
					Hud.Instance.ShowDialog(Local.Instance.Value("safe_box_locked_dialog"), DialogBalloon.BURGLAR_HEAD);
					// Clearing the field lets a later click build the panel again.
					contextButtonsPanel.HideAndDestroy();
					contextButtonsPanel = null;
				}
			}
		}

		/// <summary>
		/// Creates the context button panel according the available equipment that the player has inventory
		/// </summary>
		/// <returns>The context button panel.</returns>
		public ContextButtonPanel CreateContextButtonPanel() {
			ContextButtonPanel panel = Instantiate(Resources.Load<ContextButtonPanel>("Prefabs/GUI/ContextButtonPanel"));

			// Blow torch
			if (GameRules.GOD_MODE || Persistence.GameData.equipmentList.Contains(GameRules.BlowTorch.denomination)) {
				GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/GUI/ButtonBlowTorch"));
				go.GetComponent<ButtonBlowTorch>().box = this;
				panel.AddButton(go);
			}

			// Safe cracking kits
			if (GameRules.GOD_MODE || ((Persistence.GameData.equipmentList.Contains(GameRules.SafeBoxKit1.denomination) && level == SecurityLevel.EASY)
				|| (Persistence.GameData.equipmentList.Contains(GameRules.SafeBoxKit2.denomination) && level <= SecurityLevel.HARD))
				) {
				GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/GUI/ButtonSafeKit"));
				go.GetComponent<ButtonSafeKit>().box = this;
				panel.AddButton(go);
			}

			// Show above the item at half tile
			panel.transform.position = new Vector3(
				transform.position.x,
				transform.position.y,
				panel.transform.position.z) + new Vector3(transform.localScale.x * BaseGame.TILE_WIDTH / 4f, BaseGame.TILE_HEIGHT * 3.5f);
			return panel;
		}

		public PlaceHolder Fill(Item content) {
			PlaceHolder ph = GetComponentInChildren<PlaceHolder>();
			// The content goes at the first PlaceHolder among this safe's children.
			House.Instance.PlaceObject(content.gameObject, ph, disablePlaceHolder: true);
			return ph;
		}

		public static SafeBox QuerySafeBox(PlaceHolder ph, SecurityLevel level) {
			Item[] safes = new ItemBuilder().
				Tag("SafeBox").
				Orientation(ph.orientation).
				Location(ph.type).
				QueryAll();

			// Returns the first safe whose level matches, or null if none does.
			foreach (Item i in safes) {
				if (i.GetComponent<SafeBox>().level == level) {
					return ItemBuilder.CreateItem(i, ph.orientation).GetComponent<SafeBox>();
				}
			}
			return null;
		}

		/// <summary> Roll the security level of the safe box according to the neighborhood chance distribution </summary>
		public static SecurityLevel CalculateSecurityLevel(int neighborhood) {
			float percent = Random.Range(0f, 1f);
			// The rolled index is cast straight to SecurityLevel, so 0 is EASY and 1 is HARD.
			int result = Utils.GetResultFromDistribution(GameRules.SAFE_BOX_LEVEL_CHANCE[neighborhood], percent);
			return (SecurityLevel)result;
		}
	}
}

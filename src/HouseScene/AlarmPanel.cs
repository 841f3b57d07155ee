/*
 * Lets the player disable a linked Alarm from its wall panel. Clicking out of range walks the
 * player to the panel and marks it as the target, and reaching the interactive area then opens the
 * context buttons; in range the click opens them directly. A hack button is offered only with the
 * alarm kit or god mode; with no buttons an error dialog is shown instead. Hack stops the alarm
 * and shows the green light, and leaving the area tears down any open panel and stops the action.
 */
using UnityEngine;

namespace HouseScene {
	public class AlarmPanel : MonoBehaviour, Interactive {

    public GameObject flashingLight;
    public Sprite redFlash, greenFlash;

		public IAction action;
		public Alarm alarm;

		ContextButtonPanel contextButtonsPanel;
		bool playerInRange;

		public void OnPlayerEntersInteractiveArea() {
			playerInRange = true;
			// The target is cleared after use so the interaction runs only once per click.
			if(Player.Instance.targetObject==gameObject) {
				UserInteraction();
				Player.Instance.targetObject=null;
			}
		}

		public void OnPlayerExitsInteractiveArea() {
			playerInRange = false;
			if(contextButtonsPanel) {
				contextButtonsPanel.EndActions();
				contextButtonsPanel.HideAndDestroy();
				contextButtonsPanel=null;
			}
			// Casting to MonoBehaviour makes the check use Unity's equality, which also treats a
			// destroyed component as null.
			MonoBehaviour mono = (MonoBehaviour) action;
			if(mono != null) {
				action.Stop();
			}

			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, BaseGame.Z_DEPTH_HIGH);
		}

		public void OnMouseUpAsButton() {		//when an user clicks on an object this method is executed
			if(Persistence.GameData.gameState == Persistence.State.HEIST) {
				if(!playerInRange) {
					SoundManager.Instance.PlayFx("click");
					Player.Instance.MoveTo(transform.parent.position);
					Player.Instance.targetObject = gameObject;
					Utils.HighlightObject(gameObject, Color.white, 0.5f, false);
				} else {
					UserInteraction();
				}
			}
		}

		public void UserInteraction() {
			// A deactivated alarm offers nothing, and the null check keeps a second panel from
			// opening over an existing one.
			if(alarm.state != Alarm.State.DEACTIVATED) {
				if(contextButtonsPanel==null) {
					contextButtonsPanel = CreateContextButtonPanel();
				  if(contextButtonsPanel.GetButtons().Length >0 )
             contextButtonsPanel.Show();
          else { //If no option is available
            SoundManager.Instance.PlayFx("error");
            Hud.Instance.ShowDialog(Local.Instance.Value("no_alarm_kit_dialog"), DialogBalloon.BURGLAR_HEAD);
            // The empty panel is destroyed and the field cleared, so the next click builds it
            // again and rechecks the equipment.
            contextButtonsPanel.HideAndDestroy();
            contextButtonsPanel = null;
          }
        }
			}
		}

		//Alarm hacked by the player
		public void Hack() {
			Debug.Log("Alarm hacked");
			alarm.Stop();
			SoundManager.Instance.PlayFx("beep_beep");
			Hud.Instance.ShowFloatingText(Local.Instance.Value("alarm_disabled"), (Vector2)transform.position + Vector2.up);
      flashingLight.GetComponent<SpriteRenderer>().sprite = greenFlash;
      flashingLight.SetActive(true);
		}

		public ContextButtonPanel CreateContextButtonPanel() {
			ContextButtonPanel panel = Instantiate(Resources.Load<ContextButtonPanel>("Prefabs/GUI/ContextButtonPanel"));
			//Hack option available if player has the alarm kit
			if(GameRules.GOD_MODE || Persistence.GameData.equipmentList.Contains(GameRules.AlarmKit.denomination)) {
          GameObject button = Instantiate(Resources.Load<GameObject>("Prefabs/GUI/ButtonHackAlarm"));
          button.GetComponent<ButtonHackAlarm>().alarm = this;
          panel.AddButton(button);
			}
			// The panel keeps its own z and is placed 3.5 tiles above the alarm panel, shifted a
			// quarter tile along x times the x scale, so a flipped panel (scale -1) shifts the
			// other way.
			panel.transform.position= new Vector3(transform.position.x, transform.position.y, panel.transform.position.z)
				+ new Vector3(transform.localScale.x * BaseGame.TILE_WIDTH/4, BaseGame.TILE_HEIGHT*3.5f, 0);
			return panel;
		}
		public void EndActions() {}


	}
}

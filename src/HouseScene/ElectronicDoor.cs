/*
 * A door that always starts locked and opens only if the access card is in the backpack. A click
 * walks the player to their side or interacts when they are in range. Unlike the base door, its
 * opening fires no alarm, pans no camera, and hides its first child.
 */
using UnityEngine;

namespace HouseScene
{
    public class ElectronicDoor : Door
    {
        public Pickable accessCard;

        void Awake()
        {
            // It is locked whatever its level, so the access card check is the only way through.
            State = eState.LOCKED;
        }

        public override void Open()
        {
            SoundManager.Instance.PlayFxRandomPitched("door_open");
            State = eState.OPEN;

            collider.SetActive(false);
            House.Instance.currentMap.pathFinder.RemoveObstacle(transform.position);
            GetComponent<BoxCollider2D>().enabled = false;

            // The first child is switched off once the door opens.
            transform.GetChild(0).gameObject.SetActive(false);
        }

        public override void OnMouseUpAsButton()
        {
            Debug.Log("onMouseUp in ElectronicDoor");

            if (Persistence.GameData.gameState == Persistence.State.HEIST)
            {
                if (!playerInRange)
                {
                    Debug.Log("click on electronicDoor");

                    SoundManager.Instance.PlayFx("click");
                    Player.Instance.MoveTo(GetTriggerInThePlayerSide().transform.position);
                    Player.Instance.targetObject = gameObject;

                    Utils.HighlightObject(gameObject, Color.white);
                }
                else
                {
                    UserInteraction();
                }
            }
        }

        protected override void UserInteraction()
        {
            if (State == eState.LOCKED)
            {
                // Other states do nothing here, so an opened electronic door ignores further
                // clicks.
                if (Backpack.Instance.Contains(accessCard))
                {
                    SoundManager.Instance.PlayFxRandomPitched("beep_beep");
                    // Open runs after 0.5 seconds so the beep is heard first. Since Open is
                    // overridden, the delayed call uses this class's version.
                    Invoke("Open", 0.5f);
                }
                else
                {
                    SoundManager.Instance.PlayFx("error");
                    Hud.Instance.ShowDialog(Local.Instance.Value("access_card_needed_dialog"), DialogBalloon.BURGLAR_HEAD);
                }
            }
        }
    }
}

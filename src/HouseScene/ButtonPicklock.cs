/*
 * A click during a heist plays a click, opens the door at once and destroys the enclosing context
 * panel; no action is started, so there is nothing to stop.
 */
using UnityEngine;

namespace HouseScene
{
    public class ButtonPicklock : MonoBehaviour
    {
        public Door door;

        void OnMouseUpAsButton()
        {
            if (Persistence.GameData.gameState != Persistence.State.HEIST)
            {
                return;
            }

            SoundManager.Instance.PlayFx("click");
            door.Open();
            GetComponentInParent<ContextButtonPanel>().HideAndDestroy();
        }
    }
}

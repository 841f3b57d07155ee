/*
 * A click during a heist, and only then, creates a fresh object carrying a 2D box collider and a
 * BreakDoorAction aimed at the door, then destroys the enclosing context panel. Stop, reached
 * through IAction, forwards to that action if one was made.
 */
using UnityEngine;

namespace HouseScene
{
    public class ButtonCrowbar : MonoBehaviour, IAction
    {
        public Door door;

        BreakDoorAction action;

        void OnMouseUpAsButton()
        {
            if (Persistence.GameData.gameState != Persistence.State.HEIST)
            {
                return;
            }

            SoundManager.Instance.PlayFx("click");
            GameObject actionObject = new GameObject(nameof(BreakDoorAction));
            actionObject.AddComponent<BoxCollider2D>();
            action = actionObject.AddComponent<BreakDoorAction>();
            action.Initialize(door);
            GetComponentInParent<ContextButtonPanel>().HideAndDestroy();
        }

        public void Stop()
        {
            if (action != null)
            {
                action.Stop();
            }
        }
    }
}

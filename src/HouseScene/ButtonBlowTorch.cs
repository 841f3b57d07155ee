/*
 * A click during a heist, and only then, creates a fresh object carrying a 2D box collider and a
 * BlowSafeBoxAction aimed at the safe box, then destroys the enclosing context panel. Stop,
 * reached through IAction, forwards to that action if one was made.
 */
using UnityEngine;

namespace HouseScene
{
    public class ButtonBlowTorch : MonoBehaviour, IAction
    {
        public SafeBox box;

        BlowSafeBoxAction action;

        void OnMouseUpAsButton()
        {
            if (Persistence.GameData.gameState != Persistence.State.HEIST)
            {
                return;
            }

            SoundManager.Instance.PlayFx("click");
            GameObject actionObject = new GameObject(nameof(BlowSafeBoxAction));
            actionObject.AddComponent<BoxCollider2D>();
            action = actionObject.AddComponent<BlowSafeBoxAction>();
            action.Initialize(box);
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

/*
 * Opens a safe box after a timed wait. A click during a heist hides and disables the button,
 * registers it as the box's action, and starts the player's progress bar and interaction
 * animation. Update opens the box once the bar completes. Stop works only while opening: it halts
 * the bar and animation and destroys the button, so a second call does nothing.
 */
using UnityEngine;

namespace HouseScene
{
    public class ButtonSafeKit : MonoBehaviour, IAction
    {
        public SafeBox box;

        bool opening;

        void OnMouseUpAsButton()
        {
            if (Persistence.GameData.gameState != Persistence.State.HEIST || opening)
            {
                return;
            }

            SoundManager.Instance.PlayFx("click");
            ContextButtonPanel panel = GetComponentInParent<ContextButtonPanel>();
            // The button is detached before the panel is destroyed, so it outlives HideAndDestroy
            // and keeps polling in Update.
            transform.SetParent(null);
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
            {
                renderer.enabled = false;
            }
            foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = false;
            }

            opening = true;
            box.action = this;
            Player.Instance.progressBar.Initialize(GameRules.TIME_OPEN_SAFE_BOX);
            Player.Instance.StartInteractionAnimation(box.transform.position);
            panel.HideAndDestroy();
        }

        void Update()
        {
            if (opening && Player.Instance.progressBar.completed)
            {
                box.Open();
                Stop();
            }
        }

        public void Stop()
        {
            if (opening)
            {
                opening = false;
                Player.Instance.progressBar.Stop();
                Player.Instance.StopInteractionAnimation();
                Destroy(gameObject);
            }
        }
    }
}

/*
 * Lets the player open, close or try to unlock a clickable map object that holds pickable items.
 * During a heist, a click on the container either sends the player walking toward it or, if the
 * player is already in range, runs UserInteraction right away. Being in range depends on the
 * parent's trigger calling OnPlayerEntersInteractiveArea and OnPlayerExitsInteractiveArea. Opening
 * swaps the sprite, enables the pickable children and refreshes that trigger. Closing hides the
 * children again. Subclasses can override ShowContextButtons to give locked containers their own
 * unlock buttons.
 */
using UnityEngine;

/**
* A container is a generic object on a map that has multiple states, which upon interaction produce alternative GUIs.
*/
namespace HouseScene
{
    public class Container : MonoBehaviour, Interactive
    {
        public enum State {LOCKED, OPEN, CLOSED}

        public delegate void OpenContainerCallback();

        public Sprite spriteOpen;
        public Sprite spriteClosed;
        public string openSound;
        public string closeSound;

        public State state;
        protected ContextButtonPanel contextButtonsPanel;
        protected bool playerInRange;
        public IAction action;
        /// <summary>
        /// Holds at most one callback, set through SetOpenCallbackFunction and cleared in Open
        /// right after it runs.
        /// </summary>
        private OpenContainerCallback openContainerCallback;

        public virtual void OnMouseUpAsButton()
        {
            if (Persistence.GameData.gameState == Persistence.State.HEIST)
            {
                // The player is out of range, so they walk over first, and the click is remembered
                // through targetObject.
                if (!playerInRange)
                {
                    Debug.Log("click on container");
                    SoundManager.Instance.PlayFx("click");
                    // The target is the parent's position because the trigger that reports the
                    // player in range sits on the parent, as Open's CheckPlayerInRange call shows.
                    Player.Instance.MoveTo(transform.parent.position);
                    Player.Instance.targetObject = gameObject;

                    Utils.HighlightObject(gameObject, Color.white);
                }
                else
                {
                    UserInteraction();
                }
            }
        }

        public virtual void UserInteraction()
        {
            Player.Instance.Stop();

            if (state == State.LOCKED)
            {
                Hud.Instance.ShowFloatingText(Local.Instance.Value("locked"), (Vector2)Player.Instance.transform.position + new Vector2(0, 1.5f));
                // The base ShowContextButtons returns null, so a plain locked container always
                // shows the locked dialog. Only a subclass that returns buttons skips it.
                GameObject[] buttons = ShowContextButtons();

                if (buttons == null || buttons.Length == 0)
                {
                    Hud.Instance.ShowDialog(Local.Instance.Value("safe_box_locked_dialog"), DialogBalloon.BURGLAR_HEAD);
                }
            }
            else if (state == State.CLOSED)
            {
                Open();
            }
            else if(state == State.OPEN)
            {
                Close();
            }
        }

        public void Open()
        {
            state = State.OPEN;
            GetComponent<SpriteRenderer>().sprite = spriteOpen;

            if (openSound != null)
            {
                SoundManager.Instance.PlayFx(openSound);

                // The callback is only executed, for a first time, when the container is first opened.
                if (openContainerCallback != null)
                {
                    openContainerCallback();
                    openContainerCallback = null;
                }
            }
            
            // Enable the childrens of the container (mainly the pickables).
            var pickables = GetComponentsInChildren<Pickable>(true);
            // The true argument passed above also finds inactive children, which Close leaves
            // disabled. Without it, a reopened container would show no items.
            foreach (Pickable pickable in pickables)
            {
                pickable.gameObject.SetActive(true);
            }

            // Update the interactiveObject's state of player in Range (and show popups if needed)
            transform.parent.GetComponent<TriggerByPlayer>().CheckPlayerInRange();
        }

        public void Close()
        {
            state = State.CLOSED;
            GetComponent<SpriteRenderer>().sprite = spriteClosed;

            if (closeSound != null)
            {
                SoundManager.Instance.PlayFx(closeSound);
            }

            // Disable the childs of the container (mainly the pickables).
            var pickables = GetComponentsInChildren<Pickable>();
            // This lookup skips inactive objects, so only the pickables now showing are hidden and
            // have their balloons removed.
            foreach (Pickable pickable in pickables)
            {
                pickable.gameObject.SetActive(false);
                pickable.RemoveFloatingBalloonAndHideItem();
            }
        }

        public void OnPlayerEntersInteractiveArea()
        {
            playerInRange = true;
            bool interactionOnNextTick = false; // To equiparate on_teleport_enter and interaction_on_next_tick

            // A match means the player walked here after clicking the container. The target is
            // cleared so the interaction runs once per click.
            if (Player.Instance.targetObject == gameObject)
            {
                Player.Instance.targetObject = null;
                interactionOnNextTick = true;
            }

            if (interactionOnNextTick)
            {
                UserInteraction();
            }

            // While the container is open, the enter event is passed on to the Interactive
            // components under the first child, so the items inside react to the player being in
            // range.
            if (state == State.OPEN && transform.childCount > 0)
            {
                foreach(Interactive i in transform.GetChild(0).gameObject.GetComponentsInChildren<Interactive>())
                {
                    i.OnPlayerEntersInteractiveArea();
                }
            }
        }

        public void OnPlayerExitsInteractiveArea()
        {
            playerInRange = false;

            if (contextButtonsPanel)
            {
                contextButtonsPanel.EndActions();
                contextButtonsPanel.HideAndDestroy();
                contextButtonsPanel = null;
            }
            
            // Casting to MonoBehaviour makes the null check use Unity's overloaded equality, so a
            // missing or destroyed action component is skipped.
            MonoBehaviour mb = (MonoBehaviour)action;
            if (mb != null)
            {
                action.Stop();
            }

            // Moves the container back to the high depth layer once the player leaves.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, BaseGame.Z_DEPTH_HIGH);
        }

        /// <summary>
        /// This is the hook for subclasses. A null or empty result makes UserInteraction show the
        /// locked dialog.
        /// </summary>
        public virtual GameObject[] ShowContextButtons()
        {
            return null;
        }

        /// <summary>
        /// Replaces any callback set before. Open calls it at most once and then drops it.
        /// </summary>
        public void SetOpenCallbackFunction(OpenContainerCallback callBack)
        {
            this.openContainerCallback = callBack;
        }
    }
}

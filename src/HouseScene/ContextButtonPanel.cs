/*
 * Holds the buttons shown for an object and lays them out in a row centred on the panel.
 * EndActions stops every IAction on the buttons still alive. HideAndDestroy deactivates and
 * removes the panel along with any buttons still parented to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene
{
    public class ContextButtonPanel : MonoBehaviour
    {
        static readonly float BUTTON_SEPARATION = 1.2f;

        List<GameObject> buttons = new List<GameObject>();

        public void AddButton(GameObject button)
        {
            button.transform.SetParent(transform, false);
            buttons.Add(button);
            for (int i = 0; i < buttons.Count; i++)
            {
                // Every add lays out all buttons again around the origin. With three buttons the
                // offsets are (i - 1) * 1.2, which gives -1.2, 0 and 1.2.
                buttons[i].transform.localPosition = new Vector3((i - (buttons.Count - 1) / 2f) * BUTTON_SEPARATION, 0, 0);
            }
        }

        public GameObject[] GetButtons()
        {
            return buttons.ToArray();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void EndActions()
        {
            foreach (GameObject button in buttons)
            {
                // Buttons destroyed meanwhile compare equal to null in Unity and are skipped.
                if (button != null)
                {
                    foreach (IAction action in button.GetComponents<IAction>())
                    {
                        action.Stop();
                    }
                }
            }
        }

        public void HideAndDestroy()
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}

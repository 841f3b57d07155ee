/*
 * A click during a heist, and only then, creates a fresh object carrying a 2D box collider and a
 * HackAlarmAction aimed at the alarm panel, then destroys the enclosing context panel. Stop,
 * reached through IAction, forwards to that action if one was made.
 */
using UnityEngine;

namespace HouseScene
{
    public class ButtonHackAlarm : MonoBehaviour, IAction
    {
        public AlarmPanel alarm;

        HackAlarmAction action;

        void OnMouseUpAsButton()
        {
            if (Persistence.GameData.gameState != Persistence.State.HEIST)
            {
                return;
            }

            SoundManager.Instance.PlayFx("click");
            GameObject actionObject = new GameObject(nameof(HackAlarmAction));
            actionObject.AddComponent<BoxCollider2D>();
            action = actionObject.AddComponent<HackAlarmAction>();
            action.Initialize(alarm);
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

/*
 * Runs the timed alarm-hacking interaction. Initialize links to the panel, starts the progress bar
 * with one fixed duration for every panel, starts the interaction animation and loops a
 * wire-cutting sound. This action makes no noise. Update hacks the panel once the bar completes. A
 * mouse release in the HEIST state cancels through Stop. Both paths stop the bar, animation and
 * sound and destroy the object.
 */
using UnityEngine;

namespace HouseScene {
    /// <summary>
    /// Interaction to hack an alarm panel
    /// </summary>
    public class HackAlarmAction : MonoBehaviour, IAction {

        public AlarmPanel alarmPanel;

        private AudioSource wireCuttingSound;

        private Coroutine coroutine;

        /// <summary>
        /// Creates the interface.
        /// </summary>
        public void Initialize(AlarmPanel alarmPanel) {

            // change position
            transform.position = new Vector3(Player.Instance.transform.position.x, Player.Instance.transform.position.y, BaseGame.Z_DEPTH_TOP);

            this.alarmPanel = alarmPanel;
            // The back-reference lets code holding the panel reach this action.
            alarmPanel.action = this;
            // Unlike doors and safe boxes, the duration does not depend on any level.
            Player.Instance.progressBar.Initialize(GameRules.TIME_HACK_ALARM);
            Player.Instance.StartInteractionAnimation(alarmPanel.transform.position);
            wireCuttingSound = SoundManager.Instance.PlayLoop("wire_cutting");
        }

        private void Update() {

            // End
            if (Player.Instance.progressBar.completed) {
                // The panel is hacked before the sound, bar and animation are torn down.
                alarmPanel.Hack();
                SoundManager.Instance.Stop(wireCuttingSound);
                Player.Instance.progressBar.Stop();
                Player.Instance.StopInteractionAnimation();

                if (coroutine != null)
                    StopCoroutine(coroutine);

                Destroy(gameObject);
            }
        }

        private void OnMouseUp() {

            // Cancelling by releasing the mouse only happens while the game state is HEIST.
            if (Persistence.GameData.gameState == Persistence.State.HEIST) {
                this.Stop();
            }
        }

        public void Stop() {
            Player.Instance.progressBar.Stop();
            Player.Instance.StopInteractionAnimation();
            SoundManager.Instance.Stop(this.wireCuttingSound);
            Destroy(gameObject);
        }
    }
}

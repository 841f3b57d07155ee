/*
 * Runs the timed door-forcing interaction. It follows the same pattern as safe blowing: Initialize
 * links to the door, starts the progress bar with a time chosen by door level, starts the
 * interaction animation, a once-per-second noise coroutine and a looping cracking sound. Update
 * opens the door once the bar completes. A mouse release in the HEIST state calls Stop instead.
 * Both paths stop the bar, animation and sound and destroy this object, and OnDestroy stops the
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene {

    /// <summary>
    /// Interaction to break a door.
    /// </summary>
    public class BreakDoorAction : MonoBehaviour, IAction {

        public Door door;

        private AudioSource woodCrackingSound;

        private Coroutine coroutine;

        /// <summary>
        /// Creates the interface.
        /// </summary>
        public void Initialize(Door door) {

            // change position
            transform.position = new Vector3(Player.Instance.transform.position.x, Player.Instance.transform.position.y, BaseGame.Z_DEPTH_TOP);

            this.door = door;
            // The back-reference lets code that holds the door reach this action.
            door.action = this;
            int level = (int)door.level;
            // The index is level minus one, so door level 1 reads the first time entry. A level of
            // 0 would index -1 and throw.
            Player.Instance.progressBar.Initialize(GameRules.TIME_CROWBAR_DOOR[level - 1]);
            // The animation faces the door's center rather than its transform position.
            Player.Instance.StartInteractionAnimation(door.GetDoorCenter());
            coroutine = StartCoroutine(MakeNoise());
            woodCrackingSound = SoundManager.Instance.PlayLoop("forcing_door");
        }

        private void Update() {

            // End
            if (Player.Instance.progressBar.completed) {
                // The door opens first; the sound, bar and animation are then stopped and this
                // object destroyed.
                door.Open();
                SoundManager.Instance.Stop(woodCrackingSound);
                Player.Instance.progressBar.Stop();
                Player.Instance.StopInteractionAnimation();
                Destroy(gameObject);
            }
        }

        private void OnMouseUp() {

            if (Persistence.GameData.gameState == Persistence.State.HEIST) {
                this.Stop();
            }
        }

        /// <summary>
        /// Makes noise on room.
        /// </summary>
        /// <returns></returns>
        private IEnumerator MakeNoise() {

            var timeOut = false;
            // Applies crowbar noise once per second and drops a NoiseMark on the door. The pass in
            // which the time runs out still spawns a mark and waits one second before leaving.
            while (!timeOut) {
                timeOut = Hud.Instance.ApplyTimeDamage(GameRules.NOISE_PER_SEC_CROWBAR);
                GameObject noisePrefab = Resources.Load<GameObject>("Prefabs/GUI/NoiseMark");
                GameObject mark = Instantiate(noisePrefab, door.transform);
                // A local offset on the door, placed higher than the safe box's 1.2.
                mark.transform.localPosition = new Vector3(0.25f, 1.85f, 0f);
                yield return new WaitForSeconds(1f);
            }
        }

        public void Stop() {
            Debug.Log("Stop action");
            Player.Instance.progressBar.Stop();
            Player.Instance.StopInteractionAnimation();
            SoundManager.Instance.Stop(this.woodCrackingSound);
            Destroy(gameObject);
        }

        public void OnDestroy() {
            // Halts MakeNoise so it stops adding noise after the action ends.
            StopAllCoroutines();
        }
    }
}

/*
 * Runs the timed safe-blowing interaction. Initialize places this object at the player, links it
 * to the box and starts several things: the player's progress bar with a duration chosen by box
 * level, the interaction animation, a once-per-second noise coroutine and a looping torch sound.
 * Each frame, Update waits for the bar to complete, then opens the box and tears everything down.
 * Releasing the mouse during a heist calls Stop, which does the same teardown without opening the
 * box. Destroying the object stops the noise coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace HouseScene {

    /// <summary>
    /// Interaction to blow a safe box.
    /// </summary>
    public class BlowSafeBoxAction : MonoBehaviour, IAction {

        public SafeBox box;

        private Coroutine noiseCoroutine;

        private AudioSource blowSound;

        /// <summary>
        /// Creates the interface.
        /// </summary>
        public void Initialize(SafeBox box) {

            // change position
            transform.position = new Vector3(Player.Instance.transform.position.x, Player.Instance.transform.position.y, BaseGame.Z_DEPTH_TOP);

            this.box = box;
            // Gives the box a back-reference, so code holding the box can reach this action.
            box.action = this;
            int level = (int)box.level;
            // The box level is used directly as the array index, so level 0 reads the first entry.
            Player.Instance.progressBar.Initialize(GameRules.TIME_BLOW_SAFE_BOX[level]);
            Player.Instance.StartInteractionAnimation(box.transform.position);
            noiseCoroutine = StartCoroutine(MakeNoise());
            blowSound = SoundManager.Instance.PlayLoop("blow_torch", 0.5f);
        }

        private void Update() {
            
            // End
            if (Player.Instance.progressBar.completed) {
                // The box is opened before the bar, animation and sound are stopped and this
                // object is destroyed.
                box.Open();
                Player.Instance.progressBar.Stop();
                Player.Instance.StopInteractionAnimation();
                SoundManager.Instance.Stop(blowSound);
                Destroy(gameObject);
            }
        }

        private void OnMouseUp() {

            // Cancelling by releasing the mouse only applies in the HEIST state.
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
            // Each second it applies noise damage and drops a NoiseMark above the box. When
            // ApplyTimeDamage returns true, that pass still spawns its mark and waits one more
            // second before the loop ends.
            while (!timeOut) {
                timeOut = Hud.Instance.ApplyTimeDamage(GameRules.NOISE_PER_SEC_BLOW_TORCH);
                GameObject noisePrefab = Resources.Load<GameObject>("Prefabs/GUI/NoiseMark");
                // The mark is parented to the box, so its local offset places it above the box.
                GameObject mark = Instantiate(noisePrefab, box.transform);
                mark.transform.localPosition = new Vector3(0.25f, 1.2f, 0f);
                yield return new WaitForSeconds(1f);
            }
        }

        public void Stop() {
            Player.Instance.progressBar.Stop();
            Player.Instance.StopInteractionAnimation();
            SoundManager.Instance.Stop(this.blowSound);
            Destroy(gameObject);
        }

        public void OnDestroy() {
            // Ends MakeNoise; otherwise it could keep spawning marks tied to a finished action.
            StopAllCoroutines();
        }
    }
}

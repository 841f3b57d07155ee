/*
 * A three-state alarm that acts only when armed: firing it plays a looping sound, shows the HUD
 * marker and applies noise damage through the HUD every half second until it is stopped or the
 * game ends. Stop leaves it deactivated, so a stopped alarm cannot fire again.
 */
using UnityEngine;
using System.Collections;

namespace HouseScene {

	public class Alarm : MonoBehaviour {
		public State state;

    private AudioSource alarmSound;

    public enum State {
			ARMED,
			FIRED,
			DEACTIVATED
		};

	  // Use this for initialization
		public void Start () {
			state = State.ARMED;
		}
		public void Awake () {
			state = State.ARMED;
		}

		public void Fire () {
			if(state != State.ARMED)
				return;
			Debug.Log("Alarm fired!");
			state = State.FIRED;
      alarmSound = SoundManager.Instance.PlayLoop("alarm");
			Hud.Instance.alarmMark.SetActive(true);
			// Half the per-second noise every 0.5 s keeps the damage rate at the per-second value.
			StartCoroutine (RingAlarm (GameRules.NOISE_PER_SEC_ALARM/2, .5f));  //half a second ticks
		}

    public void Stop () {
			Debug.Log("Alarm stopped");
			state = State.DEACTIVATED;
			Hud.Instance.alarmMark.SetActive(false);
      // The source is stopped only while it still holds the alarm clip, so a source now playing
      // another clip is left alone.
      if(alarmSound != null && alarmSound.clip.name=="alarm")
			 SoundManager.Instance.Stop(alarmSound);
		}

		IEnumerator RingAlarm(int noiseValue, float intervalSecs) {
			while(state == State.FIRED) { //keep running the alarm
        // While paused the loop keeps ticking but applies no damage.
        if(Persistence.GameData.gameState != Persistence.State.PAUSED) {
    			bool gameOver = Hud.Instance.ApplyTimeDamage(noiseValue);
    			if(gameOver)
    				state = State.DEACTIVATED; //stops the alarm
        }
				yield return new WaitForSeconds(intervalSecs);
			}
		}
	}

}

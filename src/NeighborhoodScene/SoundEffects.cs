/*
 * Plays ambient sounds by switching a random child AudioSource object on for 2 seconds, then off,
 * every 3 to 9 seconds, since the integer Random.Range excludes its maximum of 10.
 */
using System.Collections;
using UnityEngine;

namespace NeighborhoodScene
{
    public class SoundEffects : MonoBehaviour
    {
        private AudioSource[] sounds;

        private readonly int MIN_TIME_BETWEEN_SOUNDS = 3;
        private readonly int MAX_TIME_BETWEEN_SOUNDS = 10;

        // Use this for initialization
        void OnEnable()
        {
            // Passing true also collects inactive children, which is needed because each sound
            // object stays inactive between plays.
            sounds = GetComponentsInChildren<AudioSource>(true);
            StartCoroutine(PlayRandomSoundCoroutine());
        }

        // Update is called once per frame
        void Update()
        {

        }

        IEnumerator PlayRandomSoundCoroutine () {
            while (true) {
                yield return new WaitForSeconds(Random.Range(MIN_TIME_BETWEEN_SOUNDS, MAX_TIME_BETWEEN_SOUNDS));
                AudioSource sound = sounds.GetRandomElement<AudioSource>();
                sound.gameObject.SetActive(true);
                yield return new WaitForSeconds(2);
                sound.gameObject.SetActive(false);
            }
        }
    }
}

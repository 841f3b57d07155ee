/*
 * Plays a car's animation and sound in cycles. After a random wait of 10 to 15 seconds both are
 * switched on again and the animator is rebound, so the animation starts over. Stop switches them
 * off and schedules the next restart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NeighborhoodScene
{
    public class Car : MonoBehaviour
    {
        private Animator animator;
        private AudioSource audio;

        private float minTime = 10.0f;
        private float maxTime = 15.0f;

        // Start is called before the first frame update
        void Start()
        {
            audio = GetComponent<AudioSource>();
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Unity runs OnEnable before Start, but the wait is at least 10 seconds, so Start has set
        /// audio and animator before Restart uses them.
        /// </summary>
        public void OnEnable()
        {
            StartCoroutine(WaitAndRestartCoroutine());
        }

        private void Restart()
        {
            audio.enabled = true;
            animator.enabled = true;
            animator.Rebind();
        }

        public void Stop()
        {
            audio.enabled = false;
            animator.enabled = false;
            StartCoroutine(WaitAndRestartCoroutine());
        }

        private IEnumerator WaitAndRestartCoroutine()
        {
            // Random.Range with floats can return any value from minTime to maxTime inclusive.
            float time = Random.Range(minTime, maxTime);
            yield return new WaitForSeconds(time);
            Restart();
        }
    }
}

/*
 * Delays an Animator's start by a random time so that copies fall out of step: the Animator is
 * disabled, then re-enabled after a wait between minTime and maxTime seconds.
 */
using UnityEngine;
using System.Collections;

namespace NeighborhoodScene
{
    public class RandomAnimationStart : MonoBehaviour
    {
        public float minTime, maxTime;

        void Start()
        {
            GetComponent<Animator>().enabled = false;
            StartCoroutine(WaitAndStartCoroutine());
        }

        public void OnEnable()
        {
            GetComponent<Animator>().enabled = false;
            StartCoroutine(WaitAndStartCoroutine());
        }

        void Update() {}

        IEnumerator WaitAndStartCoroutine()
        {
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
            GetComponent<Animator>().enabled = true;
        }
    }
}

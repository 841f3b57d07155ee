/*
 * At start, plays the gramophone's child AudioSource if the music setting is on, and stops it
 * otherwise.
 */
using UnityEngine;

namespace HouseScene
{
    public class Gramophone : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            if (Persistence.Instance.Music)
            {
                GetComponentInChildren<AudioSource>().Play();
            }
            else
            {
                GetComponentInChildren<AudioSource>().Stop();
            }
        }
    }
}

/*
 * Hands a player's entry into this 2D trigger to the IntroGame on this object or a parent. Which
 * callback is called depends on the location chosen in the inspector.
 */
using UnityEngine;
using HouseScene;

namespace HouseScene
{
    public class TutorialSceneTrigger : MonoBehaviour
    {
        public enum Location { ROOM = 0, GREY_CAT, DOG };

        public Location location;

        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {

        }

        /// <summary>
        /// Only colliders tagged as the player count. The IntroGame is looked up upward from this
        /// object on every entry, so the trigger has to sit on or under the IntroGame's object.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag(Constants.PLAYER_TAG))
            {
                switch (location)
                {
                    case Location.ROOM:
                        Debug.Log("Entered room trigger");
                        GetComponentInParent<IntroGame>().EnteredRoomTrigger();
                        break;

                    case Location.GREY_CAT:
                        Debug.Log("Entered gray cat trigger 1");
                        GetComponentInParent<IntroGame>().EnteredGreyCatTrigger();
                        break;

                    case Location.DOG:
                        Debug.Log("Entered dog trigger");
                        GetComponentInParent<IntroGame>().EnteredDogTrigger();
                        break;
                }
            }
        }
    }
}

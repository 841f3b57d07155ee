/*
 * Makes a dog bark at a player who enters its trigger area, shares its room and is not moving at
 * slow speed. Update checks these conditions every frame and drives the Animator's "Bark" flag. It
 * also turns the dog to face the player and stops the barking once the player's current room is no
 * longer the dog's. Bark applies the noise penalty, plays a random bark sound and spawns a noise
 * mark above the dog.
 */
using UnityEngine;

namespace HouseScene
{
    public class Dog : MonoBehaviour
    {
        bool playerInRange;
        bool barking;

        public Room room;
        public string[] barkSounds = { "bark_1", "bark_2" };

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // The dog's room is looked up once from its position if it was not assigned, then
            // kept.
            if (room == null)
            {
                room = House.Instance.GetMapAtPosition(transform.position).GetRoomAtPosition(transform.position);
            }

            if (House.Instance.currentMap.currentRoom == room && playerInRange)
            {
                // Moving slowly lets the player pass without setting the dog off. Any other speed
                // restarts the barking each frame and refreshes the facing.
                if (Player.Instance.Speed != Player.SpeedType.SLOW)
                {
                    StartBarking();
                }
                else
                {
                    StopBarking();
                }
            }

            // Changing rooms ends the barking even if the player is still inside the trigger.
            if (barking && (House.Instance.currentMap.currentRoom != room))
            {
                GetComponent<Animator>().SetBool("Bark", false);
                barking = false;
            }
        }

        void StartBarking()
        {
            GetComponent<Animator>().SetBool("Bark", true);
            barking = true;
            FacePlayer();
        }

        void StopBarking()
        {
            GetComponent<Animator>().SetBool("Bark", false);
            barking = false;
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                playerInRange = true;
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                playerInRange = false;
                GetComponent<Animator>().SetBool("Bark", false);
            }
        }

        /// <summary>
        /// Each call costs time through the HUD and plays one sound picked at random from
        /// barkSounds with a random pitch. It also adds a NoiseMark instance as a child 0.8 units
        /// above the dog.
        /// </summary>
        public void Bark()
        {
            Hud.Instance.ApplyTimeDamage(GameRules.NOISE_DOG_BARK);
            SoundManager.Instance.PlayFxRandomPitched(Utils.GetRandomElement(barkSounds));

            var noiseMarkPrefab = Resources.Load<GameObject>("Prefabs/GUI/NoiseMark");
            var noiseMark = Instantiate(noiseMarkPrefab, transform);
            noiseMark.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        }

        void FacePlayer()
        {
			// The sprite is flipped whenever the player's x is smaller than the dog's, so the
			// facing follows the player every frame the dog barks.
			GetComponent<SpriteRenderer>().flipX = Player.Instance.transform.position.x < transform.position.x;
        }
    }
}

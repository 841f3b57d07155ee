/*
 * Marks a trigger area that sets off its Alarm the first time the player enters it at any speed
 * other than SLOW. The area is tinted red when GameRules.GOD_MODE is on and is fully transparent
 * otherwise.
 */
using UnityEngine;

namespace HouseScene
{
    public class AlarmTrigger : MonoBehaviour
    {
        /// <summary>
        /// Assigned only through the Alarm property, and it must be set before the player can walk
        /// in, because OnTriggerEnter2D calls Fire on it.
        /// </summary>
        private Alarm _alarm;

        public Alarm Alarm
        {
            get { return _alarm; }
            set { _alarm = value; }
        }

        private void Awake()
        {
            if (GameRules.GOD_MODE)
            {
                GetComponent<SpriteRenderer>().color = Color.red;
            }
            else
            {
                GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 0);
            }
        }

        void Start()
        {
            // Nothing to do
        }

        void Update()
        {
            // Nothing to do
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Player"))
            {
                if (Player.Instance.Speed != Player.SpeedType.SLOW)
                {
                    // An alpha of 0.3 leaves the area faintly visible after it fires, even outside
                    // god mode.
                    GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, .3f);
                    //Only trigger once
                    GetComponent<PolygonCollider2D>().enabled = false;
                    //Alarm go off
                    Alarm.Fire();
                }
            }
        }
    }
}

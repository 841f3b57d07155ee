using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SuperTiled2Unity;

namespace HouseScene
{
    public class Entrance : MonoBehaviour
    {
        public enum eState { CLOSED, OPEN, LOCKED, BROKEN, NON_INTERACTIVE }
        public enum eVisibility { EXPOSED, ONLY_FRONT }

        public Sprite openFrontSprite;
        public Sprite closedFrontSprite;
        public Sprite openExposedSprite;
        public Sprite closedExposedSprite;

        public GameObject triggerBottom;
        public GameObject triggerTop;
        public Room topRoom;
        public Room bottomRoom;

        eState _state;
        eVisibility _visibility = eVisibility.ONLY_FRONT;
        int playerEnteredTrigger;

        new SpriteRenderer renderer;
        protected Alarm alarm;

        public eState State { get => _state; set { _state = value; UpdateRoomVisibility(); UpdateGUI(); } }
        public eVisibility Visibility { get => _visibility; set { _visibility = value; UpdateGUI(); } }
        
        // Use this for initialization
        void Start()
        {
            if (triggerTop == null || triggerBottom == null)
            {
                Debug.LogError("The trigger cannot be empty");
            }

            renderer = GetComponent<SpriteRenderer>();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void UpdateGUI()
        {
            switch (State)
            {
                case eState.CLOSED:
                case eState.LOCKED:
                case eState.NON_INTERACTIVE:
                    this.GetComponent<SpriteRenderer>().sprite = (Visibility == eVisibility.EXPOSED ? closedExposedSprite : closedFrontSprite);
                    break;

                case eState.OPEN:
                case eState.BROKEN:
                    this.GetComponent<SpriteRenderer>().sprite = (Visibility == eVisibility.EXPOSED ? openExposedSprite : openFrontSprite);
                    break;
            }

            if (Visibility == eVisibility.EXPOSED)
            {
                this.GetComponent<OverheadSorterDynamic>().SetOffset(-BaseGame.TILE_HEIGHT_PIXELS/4);
            }
            else
            {
                this.GetComponent<OverheadSorterDynamic>().SetOffset(0);
            }
        }

        public void UpdateRoomVisibility()
        {
            if(State == eState.OPEN || State == eState.BROKEN)
            {
                House.Instance.currentMap.UpdateRoomsVisibility(topRoom, bottomRoom);
            }
        }

        public GameObject GetTriggerInThePlayerSide()
        {
            // si la puerta está en sentido de izquierda a derecha
            if (transform.localScale.x > 0)
            {
                // el player en el mapa está por debajo de la puerta (bottomRoom)
                if (Utils.IsSouthOfPosition(Player.Instance.transform.position, transform.position))
                {
                    Debug.Log("go south side");
                    return triggerBottom;
                }

                // el player en el mapa está por encima de la puerta (topRoom)
                Debug.Log("go north side");
                return triggerTop;
            }

            // si la puerta está en sentido de arriba a abajo y el player en el mapa está a la izquierda de la puerta 
            if (Utils.IsWestOfPosition(Player.Instance.transform.position, transform.position))
            {
                Debug.Log("go west side");
                return triggerBottom;
            }

            Debug.Log("go east side");
            return triggerTop;
        }

        public GameObject GetTriggerInThePlayerOppositeSide()
        {
            // COPIA EXACTA DEL ANTERIOR INVERTIENDO EL RETORNO
            // si la puerta está en sentido de izquierda a derecha
            if (transform.localScale.x > 0)
            {
                // el player en el mapa está por debajo de la puerta (bottomRoom)
                if (Utils.IsSouthOfPosition(Player.Instance.transform.position, transform.position))
                {
                    return triggerTop;
                }

                // el player en el mapa está por encima de la puerta (topRoom)
                return triggerBottom;
            }

            // si la puerta está en sentido de arriba a abajo y el player en el mapa está a la izquierda de la puerta 
            if (Utils.IsWestOfPosition(Player.Instance.transform.position, transform.position))
            {
                return triggerTop;
            }

            return triggerBottom;
        }

        public void AddAlarmSensor(Alarm alarm)
        {
            this.alarm = alarm;

            if (GameRules.GOD_MODE)
            {
                GetComponent<SpriteRenderer>().color = Color.red;
            }
        }

        // Triggers del peek
        public void OnEnterPeekTrigger()
        {
            playerEnteredTrigger++;

            if (State == eState.OPEN || State == eState.BROKEN)
            {
                House.Instance.currentMap.UpdateRoomsVisibility(topRoom, bottomRoom);
            }
        }

        public void OnExitPeekTrigger()
        {
            playerEnteredTrigger--;

            if (playerEnteredTrigger == 0)
            {
                if (State == eState.OPEN || State == eState.BROKEN)
                {
                    if (topRoom == House.Instance.currentMap.currentRoom)
                    {
                        bottomRoom.Hide();
                        topRoom.Show();
                    }
                    else if (bottomRoom == House.Instance.currentMap.currentRoom)
                    {
                        topRoom.Hide();
                        bottomRoom.Show();
                    }
                }
            }
        }

        public void TransitionAlpha(float alpha)
        {
            if(renderer == null)
            {
                renderer = GetComponent<SpriteRenderer>();
            }

            StopAllCoroutines();

            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(AlphaTransitionCoroutine(alpha));
            }
        }

        IEnumerator AlphaTransitionCoroutine(float finalAlpha)
        {
            float alpha = renderer.color.a;
            var incrementAlpha = (alpha < finalAlpha ? 1 : -1);

            while (alpha != finalAlpha)
            {
                alpha += incrementAlpha * Time.deltaTime / Room.ROOM_FADE_TIME;
                alpha = Mathf.Clamp01(alpha);
                renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, alpha);
                yield return 0;
            }
        }
    }
}

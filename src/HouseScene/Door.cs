/*
 * A door between two rooms that the player can walk to, open, or try to force when it is locked. A
 * click during a heist either sends the player to the trigger on their own side or, when they
 * already touch a trigger, runs UserInteraction. UserInteraction opens a closed door, or builds a
 * panel of crowbar and lock pick buttons from the player's equipment for a locked one. Opening
 * clears the colliders and the pathfinding obstacle, fires any alarm and pans the camera. The
 * static helpers choose a security level and find a matching door item.
 */
using UnityEngine;
using SuperTiled2Unity;

namespace HouseScene
{
    public class Door : Entrance, Interactive
    {
        public enum Level { NONE, EASY, MEDIUM, HARD }

        public GameObject collider;                                      // el collider de la puerta
        public bool lockDiscovered;
        public Level level;
        public IAction action;
        protected bool playerInRange;

        private ContextButtonPanel contextButtonsPanel;
        private PlaceHolder.Orientation _orientation;
        /// <summary>
        /// Setting the orientation also renames the GameObject and reapplies the sprite through
        /// UpdateGUI.
        /// </summary>
        public PlaceHolder.Orientation orientation
        {
            get => _orientation;
            set
            {
                _orientation = value;
                gameObject.name = "Door " + value;
                UpdateGUI();
            }
        }

        void Awake()
        {
            // Any level above NONE starts the door locked. The State setter then updates room
            // visibility and the sprite.
            if (level > Level.NONE)
            {
                State = eState.LOCKED;
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        public virtual void Open()
        {
            SoundManager.Instance.PlayFxRandomPitched("door_open");
            State = eState.OPEN;
            
            // The blocking collider, the pathfinding obstacle and the door's own BoxCollider2D are
            // all removed. Without the box collider, OnMouseUpAsButton no longer fires on the open
            // door.
            collider.SetActive(false);
            House.Instance.currentMap.pathFinder.RemoveObstacle(transform.position);
            GetComponent<BoxCollider2D>().enabled = false;        // sólo se desactiva este collider
            
            // A door with an alarm sensor sets it off when opened and turns red.
            if (alarm)
            {
                alarm.Fire();
                GetComponent<SpriteRenderer>().color = Color.red;
            }

            // Pan del move follow, al cabo de un tiempo recupera el target anterior
            Vector2 panPosition = GetTriggerInThePlayerOppositeSide().transform.position;
            // The camera pans toward the trigger on the side of the door away from the player,
            // which shows the room that was just opened.
            Camera.main.GetComponent<PlayerCamera>().PanToPosition(panPosition);
        }

        // Funciones para el TriggerByPlayer
        public void OnPlayerEntersInteractiveArea()
        {
            playerInRange = true;

            // While the player is in range, the door is raised to the top depth layer.
            // OnPlayerExitsInteractiveArea lowers it again.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, BaseGame.Z_DEPTH_TOP);

            // The player reached the door after clicking it, so the click is completed now and the
            // target is cleared.
            if (Player.Instance.targetObject == gameObject)
            {
                UserInteraction();
                Player.Instance.targetObject = null;
            }
        }

        public void OnPlayerExitsInteractiveArea()
        {
            Debug.Log("Player exits door area");

            playerInRange = false;

            if (contextButtonsPanel)
            {
                contextButtonsPanel.EndActions();
                contextButtonsPanel.HideAndDestroy();
                contextButtonsPanel = null;
            }

            MonoBehaviour mb = (MonoBehaviour)action;
            if(mb != null)
            {
                action.Stop();
            }

            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, BaseGame.Z_DEPTH_HIGH);
        }

        public virtual void OnMouseUpAsButton()
        {
            // Clicks that land on HUD elements are ignored so they do not also act on the door.
            if (Utils.IsPointerOverUIObject(Hud.Instance.GetComponent<Canvas>()))
            {
                return;
            }

            Debug.Log("onMouseUp in Door");

            if (Persistence.GameData.gameState == Persistence.State.HEIST)
            {
                SoundManager.Instance.PlayFx("click");

                Collider2D playerCollider = Player.Instance.GetComponent<Collider2D>();
                // Touching either side's trigger counts as standing in the doorway.
                bool playerIsInTheDoor = playerCollider.IsTouching(triggerTop.GetComponent<Collider2D>()) || playerCollider.IsTouching(triggerBottom.GetComponent<Collider2D>());
                if (!playerIsInTheDoor)
                {
                    Debug.Log("click on door");

                    Player.Instance.MoveTo((Vector2)GetTriggerInThePlayerSide().transform.position);
                    Player.Instance.targetObject = gameObject;

                    Utils.HighlightObject(gameObject, Color.white);
                }
                else
                {
                    UserInteraction();
                }
            }
        }

        protected virtual void UserInteraction()
        {
            if (State == eState.CLOSED)
            {
                Open();
            }
            else if (State == eState.LOCKED && contextButtonsPanel == null)
            {
                // The contextButtonsPanel == null check keeps repeated clicks from opening a
                // second panel while one is showing.
                Hud.Instance.ShowFloatingText(Local.Instance.Value("locked"), (Vector2)Player.Instance.transform.position + new Vector2(0, 1.5f));
                contextButtonsPanel = CreateContextButtonPanel();

                // When no tool applies, the empty panel is destroyed and an error sound and the
                // locked dialog play instead.
                if (contextButtonsPanel.GetButtons().Length > 0)
                {
                    contextButtonsPanel.Show();
                }
                else
                {
                    SoundManager.Instance.PlayFx("error");
                    Hud.Instance.ShowDialog(Local.Instance.Value("door_locked_dialog"), DialogBalloon.BURGLAR_HEAD);
                    contextButtonsPanel.HideAndDestroy();
                    contextButtonsPanel = null;
                }
            }
        }

        public void CopyProperties(Door other)
        {
            // Only the state is copied, and it goes through the State setter, so visibility and
            // sprite refresh too.
            State = other.State;
        }

        public ContextButtonPanel CreateContextButtonPanel()
        {
            ContextButtonPanel newContextButtonPanel = Instantiate(Resources.Load<ContextButtonPanel>($"Prefabs/GUI/{nameof(ContextButtonPanel)}"));
            
            // God mode or a crowbar in the equipment list adds the crowbar button for every lock
            // level.
            if (GameRules.GOD_MODE || Persistence.GameData.equipmentList.Contains(GameRules.Crowbar.denomination))
            {
                GameObject buttonCrowbar = Instantiate(Resources.Load<GameObject>($"Prefabs/GUI/{nameof(ButtonCrowbar)}"));
                buttonCrowbar.GetComponent<ButtonCrowbar>().door = this;
                newContextButtonPanel.AddButton(buttonCrowbar);
            }

            // Levels are ordered NONE < EASY < MEDIUM < HARD, so each lock pick covers its level
            // and all below it. For example, a MEDIUM door accepts LockPick2 or LockPick3 but not
            // LockPick1.
            if(GameRules.GOD_MODE ||(Persistence.GameData.equipmentList.Contains(GameRules.LockPick1.denomination) && level <= Level.EASY ||
               (Persistence.GameData.equipmentList.Contains(GameRules.LockPick2.denomination) && level <= Level.MEDIUM) ||
               (Persistence.GameData.equipmentList.Contains(GameRules.LockPick3.denomination) && level <= Level.HARD)))
            {
                GameObject buttonPicklock = Instantiate(Resources.Load<GameObject>($"Prefabs/GUI/{nameof(ButtonPicklock)}"));
                buttonPicklock.GetComponent<ButtonPicklock>().door = this;
                newContextButtonPanel.AddButton(buttonPicklock);
            }

            // Colocamos el panel por encima de la ventana de dialogo
            newContextButtonPanel.transform.position = new Vector3(transform.position.x, transform.position.y, newContextButtonPanel.transform.position.z) + new Vector3(transform.localScale.x * BaseGame.TILE_WIDTH / 4, BaseGame.TILE_HEIGHT * 3.5f, 0);

            return newContextButtonPanel;
        }

        public static Item QueryDoor(PlaceHolder ph, Level level)
        {
            // Returns a new copy of the first item tagged "Door" whose orientation and level both
            // match. If none matches, it logs an error and returns null.
            Item[] items = new ItemBuilder().Tag("Door").Orientation(ph.orientation).QueryAll();

            foreach (Item item in items)
            {
                if (item.GetComponent<Door>().level == level)
                {
                    return ItemBuilder.CreateItem(item, ph.orientation);
                }
            }

            Debug.LogError("Cannot create a door with the specified characteristics");
            return null;
        }

        public static Level CalculateSecurityLevel(int neighborhood, int depth)
        {
            // A random roll in [0, 1] is raised by the depth bonus and clamped. For example, a
            // roll of 0.9 plus a bonus of 0.3 becomes 1.0. The neighborhood's distribution then
            // turns that value into an index.
            float result = Random.Range(0f, 1f);
            result = Mathf.Clamp01(result + (depth * GameRules.DOOR_LEVEL_INCREASE_PER_DEPTH));
            int index = Utils.GetResultFromDistribution(GameRules.DOOR_LEVEL_CHANCE[neighborhood], result);

            // Index values map directly to Level, with 0 as NONE. A negative index also falls back
            // to NONE.
            if (index >= 0)
            {
                return (Level)index;
            }
            else
            {
                return Level.NONE;
            }
        }

        public Vector2 GetDoorCenter()
        {
            // Offsets the position by half of UP plus half of RIGHT scaled by localScale.x, so a
            // mirrored door (negative x scale) moves its center to the left.
            return (Vector2)transform.position + (Utils.UP + transform.localScale.x * Utils.RIGHT) / 2f;
        }
    }
}

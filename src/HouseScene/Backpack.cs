/*
 * Holds the player's loot during a heist as a singleton. It keeps the child Box slots and a list
 * of Pickable items. AddItem moves an item under the backpack transform and tells the running
 * HeistGame when the final prize arrives. Show and Hide fire Animator triggers only when layer 0
 * is in particular named states, and they toggle the trash bin with it. The query methods report
 * whether every item is snapped, the total value and whether a prize is held. UpdateButtonOk uses
 * the snapped check to drive the Hud's OK button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene {
    /// <summary>
    /// Controls the player's backpack.
    /// </summary>
    public class Backpack : MonoBehaviour {

        /// <summary>
        /// Set by the first Backpack to wake; read by Box sprites and by AddItem.
        /// </summary>
        private static Backpack _instance;

        public static Backpack Instance => _instance;

        /// <summary>
        /// Time to be considered as a drag (pick an item)
        /// </summary>
        public static readonly float ITEM_DRAG_THRESHOLD_SECS = 0.15f;

        /// <summary>
        /// Filled from child Box components in both Awake and Start. Their order decides which box
        /// GetBoxAtPosition finds first when boxes overlap.
        /// </summary>
        public Box[] boxes;
        public Sprite occupiedBox;
        public Sprite emptyBox;

        public List<Pickable> items;
        public GameObject trashBin;

        public bool autoClose;
        public bool isReady;
        /// <summary>
        /// Set by other scripts; ITEM_DRAG_THRESHOLD_SECS is the press length compared against it
        /// to tell a drag.
        /// </summary>
        public float pressDownTime;

        private void Awake() {
            // A duplicate destroys its own GameObject and leaves the existing Instance in place.
            // Unity defers that destruction, so the lines below still run on the duplicate.
            if (_instance != null && _instance != this) {
                Destroy(this.gameObject);
            } else {
                _instance = this;
            }

            this.boxes = GetComponentsInChildren<Box>();
            this.items = new List<Pickable>();
        }

        void Start() {
            this.boxes = GetComponentsInChildren<Box>();
            // Resets the list again, so any item added between Awake and Start is dropped from it.
            this.items = new List<Pickable>();
            SoundManager.Instance.PreLoad("pop");
        }

        void Update() {

        }

        public bool Contains(Pickable it) {
            return this.items.Contains(it);
        }

        /// <summary>
        /// Shows the backpack.
        /// </summary>
        /// <returns>True if the backpack is up.</returns>
        public bool Show() {

            // The trigger fires only while the state is BackpackGoingUp or Up. In any other state
            // nothing changes and false is returned.
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BackpackGoingUp") ||
                GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Up")) {
                GetComponent<Animator>().SetTrigger("ShowBackpack");
                SoundManager.Instance.PlayFxRandomPitched("backpack");
                this.trashBin.SetActive(true);
                return true;
            } else {
                return false;
            }

        }

        /// <summary>
        /// Hide the backpack.
        /// </summary>
        /// <returns>True if the backpack is hiding.</returns>
        public bool Hide() {

            // Only the BackpackGoingDown state lets the hide trigger fire. Hiding also clears
            // autoClose.
            if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BackpackGoingDown")) {
                GetComponent<Animator>().SetTrigger("HideBackpack");
                SoundManager.Instance.PlayFxRandomPitched("backpack");
                this.trashBin.SetActive(false);
                this.autoClose = false;
                return true;
            } else {
                return false;
            }

        }

        public void DisableBackpack() {
            // The collider and isReady are switched together, so input on the backpack and the
            // ready flag stay in step.
            this.GetComponent<BoxCollider2D>().enabled = false;
            this.isReady = false;
        }

        public void EnableBackpack() {
            this.GetComponent<BoxCollider2D>().enabled = true;
            this.isReady = true;
        }

        /// <summary>
        /// Finds the box at given position.
        /// </summary>
        /// <param name="position"></param>
        /// <returns>The box or null if no box found at given position.</returns>
        public Box GetBoxAtPosition(Vector3 position) {

            foreach (Box box in this.boxes) {
                if (Utils.Contains2D(box.gameObject.GetComponent<SpriteRenderer>().bounds, position)) {
                    return box;
                }
            }

            return null;
        }

        /// <summary>
        /// An empty backpack counts as all snapped and returns true.
        /// </summary>
        public bool AllItemsSnapped() {

            foreach (HouseScene.Pickable item in this.items) {
                if (!item.IsSnapped()) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a new pickable to the backpack.
        /// </summary>
        public void AddItem(HouseScene.Pickable item) {

            // Parents to the singleton's transform rather than this one, keeping the world
            // position. Scale is then reset to 1, and z is set to -1 while local x and y are kept.
            item.transform.SetParent(Backpack.Instance.transform, true);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -1);
            this.items.Add(item);

            // Requires BaseGame.Instance to be a HeistGame, or the cast throws.
            if (item.GetComponent<HouseScene.Item>().value == Pickable.Value.FINAL_PRIZE) {
                ((HeistGame)BaseGame.Instance).FinalPrizeAdquired();
            }
        }

        /// <summary>
        /// Destroy a pickable.
        /// </summary>
        public void DestroyItem(Pickable item) {
            // Removes the item from the list before destroying it, so later totals and queries no
            // longer see it.
            this.items.Remove(item);
            GameObject.Destroy(item.gameObject);
        }

        /// <summary>
        /// Returns the total value of the backpack.
        /// </summary>
        /// <returns></returns>
        public int GetTotalValue() {

            // Sums each item's realValue; an empty backpack gives 0.
            int totalValue = 0;

            foreach (Pickable item in this.items) {
                totalValue += item.realValue;
            }

            return totalValue;
        }

        /// <summary>
        /// One unique prizes.
        /// </summary>
        /// <returns>True if the backpack contains the promised prize.</returns>
        public bool ContainsGrandPrize() {
            foreach (HouseScene.Pickable item in this.items) {
                // Skips destroyed or null entries. It returns on the first FINAL_PRIZE found.
                if (item != null && item.GetComponent<HouseScene.Item>().value == Pickable.Value.FINAL_PRIZE) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One unique prize.
        /// </summary>
        /// <returns>True if the backpack contains the promised prize.</returns>
        public bool ContainsPrize() {
            foreach (HouseScene.Pickable item in this.items) {
                // Same scan as ContainsGrandPrize, but for items of value UNIQUE.
                if (item != null && item.GetComponent<HouseScene.Item>().value == Pickable.Value.UNIQUE) {
                    return true;
                }
            }
            return false;
        }

        public bool IsInsideCollider(Vector3 position) {
            return Utils.Contains2D(GetComponent<BoxCollider2D>().bounds, position);
        }

        public void UpdateButtonOk() {
            Hud.Instance.buttonOk.SetActive(this.AllItemsSnapped());
        }

        public void SortItemsByValueAsc() {
            // Orders by realValue, lowest first. List.Sort is not stable, so items of equal value
            // may swap places.
            this.items.Sort((Pickable p1, Pickable p2) => p1.realValue.CompareTo(p2.realValue));
        }
    }
}

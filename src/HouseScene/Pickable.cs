using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene {
	[Serializable]
	public class Pickable : MonoBehaviour, Interactive {

		private static readonly int ITEM_SNAPPED_SORT_ORDER = 4;
		private static readonly int ITEM_NOT_SNAPPED_SORT_ORDER = 5;
		private static readonly int ITEM_DRAGGED_SORT_ORDER = 6;

		public enum Value {
			[StringValue("VALUELESS")]
			VALUELESS,
			[StringValue("VERY LOW")]
			VERY_LOW,
			[StringValue("LOW")]
			LOW,
			[StringValue("MEDIUM")]
			MEDIUM,
			[StringValue("HIGH")]
			HIGH,
			[StringValue("VERY HIGH")]
			VERY_HIGH,
			[StringValue("UNIQUE")]
			UNIQUE,
			[StringValue("FINAL PRIZE")]
			FINAL_PRIZE,
			[StringValue("NONE")]
			NONE
		};

		/// <summary>
		/// Specifies if the item can be dropped to the bin.
		/// Some important items should not be dropped, instead they should be resnapped.
		/// </summary>
		[Tooltip("Some important items cannot be dropped")]
		public bool disposable = true;

		/// <summary>
		/// Returns the sound clip associated in instances where the item is visited.
		/// Optional. Not all the items have attached sounds
		/// </summary>
		public string soundClip;

		public bool clicked = false;

		public bool snapped;

		public bool inBackpack;

		/// <summary>
		/// Offset from the middle of the box collider bounds (including children box colliders) with
		/// respect to the item sprite center/pivot
		/// </summary>
		Vector3 initialOffset;

		Vector3 flatLastPosition;

		Vector2 initialClickPosition;
		Vector2 center;
		Vector2 itemCenterOffset;
		bool playerInRange;
		bool clickedDownInItem;

		/// <summary>
		/// Automatic average value
		/// According to the value rank
		/// </summary>
		public int averageValue;

		/// <summary>
		/// Real individual value
		/// According to the average plus a normal distribution change
		/// </summary>
		public int realValue;

		Box[] boxes;

		Vector3 isoPosition;
		Vector3 isoScale;
		Sprite isoSprite;
		int isoLayerId;
		Color isoColor = Color.black;
		int isoSortingOrder;

		// Alarm sensor
		public Alarm alarm;

		// Floating balloon to display the item when it has not yet been discovered
		ItemBalloon itemBalloon;
		public bool hidden;

		Transform isoParent;

		public GameObject shape;
		public Sprite flatSprite;

		public Sprite Sprite {
			get {
				if (flatSprite != null) {
					return flatSprite;
				}
				return GetComponent<SpriteRenderer>().sprite;
			}
		}
  
		// Use this for initialization
		void Start() {
			
		}

		public void Awake() {
			averageValue = Mathf.RoundToInt(GameRules.VALUE_MULTIPLIER * GameRules.ITEMS_VALUE[(int)GetComponent<Item>().value]);
			if (realValue == 0) {
				realValue = Mathf.RoundToInt(Utils.RandomNormalDistribution(averageValue, averageValue / 3));
				realValue = Mathf.Clamp(realValue, Mathf.CeilToInt(averageValue / 2f), averageValue * 2);
			}
		}

		#region Interactive
		public void OnPlayerEntersInteractiveArea() {
			if (!enabled) {
				return;
			}
			if (inBackpack) {
				return;
			}
			if (GetComponent<Item>().Visible || hidden) {
				if (hidden) {
					ShowItemInFloatingBalloon();
				}
				playerInRange = true;
				Utils.SetAlpha(gameObject, 1.0f);
				Utils.HighlightObject(gameObject, Color.white, 0.5f, true);
			}
		}

		public void OnPlayerExitsInteractiveArea() {
			if (!enabled) {
				return;
			}
			playerInRange = false;
			if (hidden) {
				RemoveFloatingBalloonAndHideItem();
			}
			Utils.HighlightObjectStop(gameObject);
		}
		#endregion

		void OnMouseDown() {
			// Check if mouse is over UI object
			if (Utils.IsPointerOverUIObject(Hud.Instance.GetComponent<Canvas>())) {
				return;
			}

			if (!enabled) {
				return;
			}

			clicked = true;
			initialClickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			if (Persistence.GameData.gameState == Persistence.State.BACKPACK && Backpack.Instance.isReady) {
				if (inBackpack) {
					UnSnap();

					clickedDownInItem = true;
					flatLastPosition = transform.position;
					initialOffset = transform.localPosition;
				}
			} else if (Persistence.GameData.gameState == Persistence.State.HEIST) {
				if (!playerInRange) {
					SoundManager.Instance.PlayFx("click");
					Player.Instance.MoveTo((Vector2)transform.parent.position + BaseGame.TILE_CENTER_OFFSET);
					Utils.HighlightObject(gameObject, Color.white, 0.5f, false);
				} else {
					if (BaseGame.Instance.OpenBackpack()) {
						Player.Instance.Stop();
						Backpack.Instance.autoClose = true;
						Hud.Instance.buttonOk.SetActive(false);

						Backpack.Instance.pressDownTime = Time.time;

						StoreIsometricProperties();
						TransformToFlat(initialClickPosition);
						MoveToBackpackLayer();
						inBackpack = true;

						clickedDownInItem = true;
						initialOffset = (Vector2)transform.position;
					}
				}
			}
		}

		void OnMouseUp() {
			if (!enabled) {
				return;
			}

			if (!clicked) {
				return;
			}
			clicked = false;

			// Press menu item help button
			if ((Time.time - Backpack.Instance.pressDownTime) < Backpack.ITEM_DRAG_THRESHOLD_SECS) {
				Hud.Instance.ShowDialog(Local.Instance.Value("backpack_help"));
			}

			Vector2 mouseUpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			// The drag that started inside the object is over
			clickedDownInItem = false;
			if (Persistence.GameData.gameState == Persistence.State.BACKPACK && inBackpack) {
				if (Utils.Contains2D(Backpack.Instance.trashBin.GetComponent<BoxCollider2D>().bounds, mouseUpPos)) {
					// Item dropped to garbage bin
					if (disposable) {
						ThrowItemToGarbage();

						// Close backpack when all items are placed on it (only in automatic mode)
						if (Backpack.Instance.autoClose && Backpack.Instance.AllItemsSnapped()) {
							BaseGame.Instance.CloseBackPack();
						}
					} else {
						// Do not dispose unsnappable items
						SoundManager.Instance.PlayFx("error");
						GetComponent<SpriteRenderer>().color = Color.red;
						GetComponent<SpriteRenderer>().sortingOrder = ITEM_NOT_SNAPPED_SORT_ORDER;
					}
				} else {
					if (Backpack.Instance.autoClose) {
						if (Backpack.Instance.IsInsideCollider(transform.position)) {
							// Set the property-derived from boxes before any collider is removed
							CreateShape();
							
							MoveToBackpack();

							// First insert the item into the backpack
							Backpack.Instance.autoClose = false;

							// Snap into backpack
							if (CanBeSnapped()) {
								Snap();

								// Close backpack when all items are placed on it
								if (Backpack.Instance.AllItemsSnapped()) {
									BaseGame.Instance.CloseBackPack();
								}
							} else {
								SoundManager.Instance.PlayFx("error");
								GetComponent<SpriteRenderer>().color = Color.red;
								GetComponent<SpriteRenderer>().sortingOrder = ITEM_NOT_SNAPPED_SORT_ORDER;
							}
								
						} else {
							RestoreIsometricProperties();
							inBackpack = false;

							// Close backpack when all items are placed on it
							if (Backpack.Instance.AllItemsSnapped()) {
								BaseGame.Instance.CloseBackPack();
							}
						}
					} else {
						if (inBackpack && !Backpack.Instance.autoClose) {
							if (!Utils.Contains2D(Backpack.Instance.GetComponent<BoxCollider2D>().bounds, transform.position)) {
								SoundManager.Instance.PlayFx("error");
								transform.position = flatLastPosition;
								if (CanBeSnapped()) {
									Snap();
								}
							} else {
								if (CanBeSnapped()) {
									Snap();
								} else {
									SoundManager.Instance.PlayFx("error");
									GetComponent<SpriteRenderer>().color = Color.red;
								}
							}
						}
					}
				}
			}
		}

		private void OnMouseDrag() {
			if (!enabled) {
				return;
			}

			if (Persistence.GameData.gameState == Persistence.State.BACKPACK && inBackpack) {
				if (!snapped && clickedDownInItem) {
					Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					point = new Vector3(point.x, point.y, transform.position.z);
					Vector3 delta = point - (Vector3)initialClickPosition - (Vector3)itemCenterOffset;
					Vector3 originPoint = new Vector3(initialClickPosition.x, initialClickPosition.y, transform.position.z);
					transform.position = originPoint + new Vector3(delta.x, delta.y);
				}
			}
		}

		/// <summary>
		/// Transforms the item isometric sprite to its flat version
		/// And detaches it from its parent to place it under the mouse
		/// </summary>
		void TransformToFlat(Vector2 mouseInput) {
			// Set floating item properties
			if (flatSprite != null) {
				isoSprite = GetComponent<SpriteRenderer>().sprite;
				GetComponent<SpriteRenderer>().sprite = flatSprite;
			}
			isoColor = GetComponent<SpriteRenderer>().color;

			transform.parent = null;
			transform.localScale = new Vector3(1, 1, 1);
			itemCenterOffset = ((Vector2)GetComponent<SpriteRenderer>().bounds.size / 2) - GetComponent<SpriteRenderer>().sprite.pivot * Constants.UNITS_PER_PIXEL;
			Vector2 newPos = mouseInput - itemCenterOffset;
			transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
		}

		void MoveToBackpackLayer() {
			// Z-index to -1 to overlay it on the backpack sprite
			transform.position = new Vector3(transform.position.x, transform.position.y, -1.0f);	// z-index must be the same as the backpack box collider

			// Sort layers to be in Backpack layer
			GetComponent<SpriteRenderer>().sortingLayerID = Backpack.Instance.GetComponent<SpriteRenderer>().sortingLayerID;	// same
			GetComponent<SpriteRenderer>().sortingOrder = ITEM_DRAGGED_SORT_ORDER;

			Utils.HighlightObjectStop(gameObject);
		}

		/// <summary>
		/// Moves an new item into the backpack, grow its boxes to fit into backpack grids, etc.
		/// </summary>
		public void MoveToBackpack() {

			// Reset flags
			GetComponent<SpriteRenderer>().enabled = true;
			GetComponent<Item>().Visible = true;

			if (itemBalloon) {
				Destroy(itemBalloon.gameObject);
			}

			// Check in
			Backpack.Instance.AddItem(this);
			inBackpack = true;

			// Trigger alarm
			if (alarm) {
				alarm.Fire();
				GetComponent<SpriteRenderer>().color = Color.red;
			}
		}

		void CreateShape() {
			GameObject go = Instantiate(shape);
			go.transform.SetParent(transform, false);

			center = GetComponent<SpriteRenderer>().bounds.center;
			Vector2 position = center - (Vector2)transform.position;
			go.transform.localPosition = position;

			boxes = GetComponentsInChildren<Box>();
		}

		/// <summary>
		/// Create a box collider within the sprite's bounds 
		/// </summary>
		void CreateBoxCollider() {
			Bounds bounds = gameObject.GetComponent<SpriteRenderer>().sprite.bounds;

			if (GetComponent<BoxCollider2D>() == null) {
				gameObject.AddComponent<BoxCollider2D>();
			}
			GetComponent<BoxCollider2D>().size = bounds.size;
			GetComponent<BoxCollider2D>().offset = bounds.center;
			GetComponent<BoxCollider2D>().isTrigger = true;
			GetComponent<BoxCollider2D>().enabled = true;
		}

		/// <summary>
		/// Returns whether the item can be added to the slots to which it collides with
		/// </summary>
		/// <returns>is snappable.</returns>
		bool CanBeSnapped() {
			if (boxes.Length == 0) {
				return true;
			}

			List<Box> slotsVisited = new List<Box>();

			// Check all the boxes from the item to confirm are colliding with empty bins
			foreach (var b in boxes) {
				Box box = Backpack.Instance.GetBoxAtPosition(b.transform.position);
				if (box == null) {
					// Box is probably outside of the Backpack bounds
					return false;
				}

				// Return if any box belongs to an box from other item
				if (!box.Empty) {
					return false;
				}

				// Return if two boxes of the item fall on the same backpack box
				if (slotsVisited.Contains(box)) {
					return false;
				}
				slotsVisited.Add(box);
			}
			return true;
		}

		/// <summary>
		/// Settles down the item into the backpack and its boxes
		/// </summary>
		void Snap() {
			snapped = true;
			Backpack.Instance.UpdateButtonOk();

			// Play sfx
			if (soundClip != null && soundClip != string.Empty) {
				SoundManager.Instance.PlayFxRandomPitched(soundClip);
			} else {
				SoundManager.Instance.PlayFxRandomPitched("pop");
			}

			foreach (var b in boxes) {
				Box box = Backpack.Instance.GetBoxAtPosition(b.transform.position);
				if (box == null || !box.Empty) {
					Debug.LogError("Box should be empty, but is not. The CanBeSnapped verification failed.");
				} else {
					box.Empty = false;
				}
			}

			// Snap item to box transform position
			if (boxes.Length > 0) {
				Box firstBox = Backpack.Instance.GetBoxAtPosition(boxes[0].transform.position);
				Vector2 dif = firstBox.transform.position - boxes[0].transform.position;
				transform.position = new Vector3(transform.position.x + dif.x, transform.position.y + dif.y, transform.position.z);
			}
			
			// Adjust sort order once snapped
			GetComponent<SpriteRenderer>().sortingOrder = ITEM_SNAPPED_SORT_ORDER;
			GetComponent<SpriteRenderer>().color = Color.white;
		}

		/// <summary>
		/// Removes an item from the backpack and its slots
		/// </summary>
		void UnSnap() {
			if (snapped) {
				foreach (var b in GetComponentsInChildren<Box>()) {
					Box box = Backpack.Instance.GetBoxAtPosition(b.transform.position);
					if (box != null) {
						box.Empty = true;
					} else {
						return;
					}
				}
			}

			// Move up z-index to place it in front of the other items
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1.0f);
			GetComponent<SpriteRenderer>().sortingOrder = ITEM_DRAGGED_SORT_ORDER;

			snapped = false;

			// Hide recall button (reset state)
			Hud.Instance.buttonOk.SetActive(false);
		}

		/// <summary>
		/// Remove the item from the backpack
		/// </summary>
		void ThrowItemToGarbage() {
			SoundManager.Instance.PlayFxRandomPitched("garbage_thrown_into_bin", 0.2f);

			if (itemBalloon) {
				Destroy(itemBalloon.gameObject);
			}

			Backpack.Instance.DestroyItem(this);
			Backpack.Instance.UpdateButtonOk();
		}

		public bool IsSnapped() {
			return snapped;
		}

		public void StoreIsometricProperties() {
			isoPosition = transform.position;
			isoScale = transform.localScale;
			isoSprite = GetComponent<SpriteRenderer>().sprite;
			isoLayerId = GetComponent<SpriteRenderer>().sortingLayerID;
			isoSortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
			isoParent = transform.parent;
		}

		public void RestoreIsometricProperties() {
			transform.SetParent(isoParent, true);
			transform.position = isoPosition;
			transform.localScale = isoScale;
			GetComponent<SpriteRenderer>().sprite = isoSprite;
			GetComponent<SpriteRenderer>().sortingLayerID = isoLayerId;
			GetComponent<SpriteRenderer>().sortingOrder = isoSortingOrder;
		}

		void StartAnimation() {
			if (GetComponent<Animator>() == null) {
				gameObject.AddComponent<Animator>();
			}

			GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animations/ItemPalpitation") as RuntimeAnimatorController;
			bool flipped = transform.localScale.x < 0;
			GetComponent<Animator>().SetBool("Flipped", flipped);
			GetComponent<Animator>().SetBool("Stop", false);
		}

		void EndAnimation(bool forceDestroy, bool inmediately = false) {
			if (GetComponent<Animator>() != null) {
				if (inmediately) {
					Destroy(GetComponent<Animator>());
					transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				} else {
					GetComponent<Animator>().SetBool("Stop", true);
					StartCoroutine(DestroyAnimatorDelayed(forceDestroy));
				}
			}
		}

		IEnumerator DestroyAnimatorDelayed(bool forceDestroy) {
			yield return new WaitForSeconds(1.0f);
			if (!playerInRange || forceDestroy) {
				Destroy(GetComponent<Animator>());
			}
		}

		public void AddAlarmSensor(Alarm alarm) {
			this.alarm = alarm;
			if (GameRules.GOD_MODE) {
				GetComponent<SpriteRenderer>().color = Color.red;
			}
		}

		void ShowItemInFloatingBalloon() {
			Debug.Log("Show floating balloon");
			if (!itemBalloon) {
				itemBalloon = Instantiate(Resources.Load<ItemBalloon>("Prefabs/GUI/ItemBalloon"));
			}
			itemBalloon.transform.position = (Vector2)transform.parent.position + new Vector2(0f, 1.0f);
			itemBalloon.gameObject.SetActive(true);

			// Activates item that has been hided
			GetComponent<SpriteRenderer>().enabled = true;
			GetComponent<SpriteRenderer>().sortingLayerID = itemBalloon.GetComponent<SpriteRenderer>().sortingLayerID;
			// Activates item collider to allow raycast to hit it
			GetComponent<BoxCollider2D>().enabled = true;

			// Move z-index towards player
			transform.position = new Vector3(
				itemBalloon.transform.position.x,
				itemBalloon.transform.position.y,
				-2f);
		}

		public void RemoveFloatingBalloonAndHideItem() { 
			Debug.Log("Remove floating balloon");
			if (itemBalloon) {
				itemBalloon.gameObject.SetActive(false);
			}
			// Deactivates the hidden item sprite
			GetComponent<SpriteRenderer>().enabled = false;
			// Deactivates item collider to disallow raycast to hit it
			GetComponent<BoxCollider2D>().enabled = false;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace HouseScene {
	public class Stairs : MonoBehaviour, Interactive {

		public enum Direction {
			UP,
			DOWN
		};
		public Direction direction;
		protected bool playerInRange;

		public int Floor {
			get {
				Map map = House.Instance.GetMapAtPosition(transform.position);
				if (map == null) {
					Debug.LogError("The stairs dont belong to any map");
					return 0;
				}
				return map.floor;
			}
		}

		// Use this for initialization
		void Start() {

		}

		// Update is called once per frame
		void Update() {

		}

		public virtual void OnMouseDown() {
			if (Persistence.GameData.gameState != Persistence.State.HEIST) {
				return;
			}

			SoundManager.Instance.PlayFx("click");
			Utils.HighlightObject(GetComponentInChildren<SpriteRenderer>().gameObject, Color.white, 0.5f, false);

			if (playerInRange) {
				Interact();
			} else {
				Player.Instance.MoveTo(transform.GetChild(0).transform.position);
				Player.Instance.targetObject = gameObject;
			}
		}

		#region Base virtual methods
		public void OnPlayerEntersInteractiveArea() {
			playerInRange = true;
			if (Player.Instance.targetObject == gameObject) {
				Interact();
			}
		}

		public void OnPlayerExitsInteractiveArea() {
			playerInRange = false;
		}
		#endregion

		/// <summary>
		/// Obtain the upper/lower stair coordinates to spawn respectively when the player goes up/down
		/// Stairs must come in couple, since each one is in different styles and should have a correspond other
		/// </summary>
		/// <returns>The exit point.</returns>
		public Vector3 GetExit() {
			int floor = int.MinValue;
			if (direction == Direction.DOWN) {
				floor = Floor - 1;
			} else if (direction == Direction.UP) {
				floor = Floor + 1;
			}

			// Get exit floor
			Map map = House.Instance.GetMapAtFloor(floor);
			Stairs exitStairs = new List<Stairs>(map.GetComponentsInChildren<Stairs>()).Find(s => s.direction != direction);
			if (exitStairs == null) {
				Debug.LogError("There is no exit for this stairs");
				return Vector3.zero;
			}
			return exitStairs.transform.GetChild(0).position;
		}

		protected virtual void Interact() {
			TresspassStairs();
		}

		protected void TresspassStairs() {
			Player.Instance.TeleportBetweenFloors(GetExit());
			Player.Instance.targetObject = null;
		}
	}
}

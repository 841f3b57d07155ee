/*
 * Static steps that furnish a house from its placeholder list: predefined content, safe boxes,
 * thinning, shuffling, the mission prize, loot, doors, a dog, an alarm and its sensors, plus room
 * depths and sorting by depth. Most steps take the shared list and remove each placeholder once an
 * object is placed on it, so later steps see only free spots. Order matters where one step reads
 * what another writes: safe boxes add their inner placeholder that the prize and loot steps can
 * use, and sorting by depth relies on AssignDepthToRooms having set the depths.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace HouseScene
{
	//A class to handle populating a house from items library
	public class HouseBuilder : MonoBehaviour
	{
		//Load items marked for predefinedContent in the house
		public static void PopulatePlaceHoldersWithPredefinedContent(House house, List<PlaceHolder> phList) {
			// Walking backwards lets RemoveAt(i) run without shifting the indices still to be
			// visited.
			for(int i= phList.Count - 1; i>=0; i--) {
				PlaceHolder ph = phList[i];
				if( ph.predefinedContent!=null && ph.predefinedContent != string.Empty) {
          Item item = new ItemBuilder().Name(ph.predefinedContent).Orientation(ph.orientation).QueryItem();
					if(item==null) {
						Debug.LogError("The item " + ph.predefinedContent + " doesnt exist in the library");
						// A name missing from the library is logged and its placeholder stays in
						// the list for later steps.
						continue;
					}
					Debug.Log("process predefined content " + ph.predefinedContent);
					house.PlaceObject(Object.Instantiate(item).gameObject, ph, true);
					phList.RemoveAt(i);
				}
			}
		}


		public static void GenerateSafeBoxes(House house, List<PlaceHolder> phList) {
			float[] boxChances = GameRules.SAFE_BOX_CHANCE[(int)house.neighborhood];
			// Chances are tried in order and the first failed roll stops the loop; with chances
			// {0.5, 0.2} a second box needs both a roll of 0.5 or less and then one of 0.2 or
			// less.
			foreach(float boxChance in boxChances) {
				bool createBox = Random.Range(0f, 1f) <= boxChance;
				if(createBox) {
					PlaceHolder safeBoxPH = GenerateSafeBox(house, phList);
					if(safeBoxPH != null)
						phList.Add(safeBoxPH);
				}
				else
					break;
			}
		}

		public static PlaceHolder GenerateSafeBox(House house, List<PlaceHolder> phList) {
      SafeBox safeBox = null;
			SafeBox.SecurityLevel secLevel = SafeBox.CalculateSecurityLevel((int)house.neighborhood);
			// Only interior wall placeholders qualify, and the last one in list order is taken.
			PlaceHolder[] wallPHs = phList.Where( p => p.type == PlaceHolder.Type.WALL && p.ambient == Room.Ambient.INTERIOR).ToArray();
			PlaceHolder lastPH = wallPHs.LastOrDefault();
			if(lastPH != null)
				safeBox = SafeBox.QuerySafeBox(lastPH, secLevel);
			if( safeBox) {
				House.Instance.PlaceObject(safeBox.gameObject, lastPH, true);
				lastPH.isContainer = true;
				phList.Remove(lastPH);
				Debug.Log("Safe box created in this house");
				// The placeholder inside the safe box is returned so its contents can be placed
				// there.
				return safeBox.GetComponentInChildren<PlaceHolder>();
			}
			else {
				Debug.Log("Couldnt create a safe box in the house");
				return null;
			}
		}

    public static List<PlaceHolder> Shuffle(List<PlaceHolder> phList) {
      // A rate of 0.15 on 20 placeholders gives a spread of 3 positions in the private Shuffle.
      phList = Shuffle(phList, 0.15f);
      return phList;
    }

    public static List<PlaceHolder> Decimate(House house, List<PlaceHolder> phList) {
      Debug.Log("Placeholders defined:" + phList.Count());

			// The quota rounds up: 40 placeholders at a rate of 0.3 keep 12. Safe-box placeholders
			// are never removed, so they always survive the thinning.
			int quota = Mathf.CeilToInt(phList.Count() * GameRules.LOOT_ITEMS_RATE[(int)house.neighborhood]);
      while( phList.Count() > quota) {
        PlaceHolder ph = Utils.GetRandomElement(phList);
        if(!ph.isSafeBox)
          phList.Remove(ph);
      }

      Debug.Log("Placeholders used:" + phList.Count());
      return phList;
    }


    public static List<PlaceHolder> PutPrizeInHouse(List<PlaceHolder> phList) {
			if(Persistence.GameData.mission == null || Persistence.GameData.mission.prize == null)
				return phList;

			Item prefab = Persistence.GameData.mission.prize.GetComponent<Item>();
			// Candidates match the prize's location and ambient; a containable prize also gets
			// every container, and a container matching both is listed twice and so is twice as
			// likely.
			List<PlaceHolder> toBeFilter = phList.Where( ph => ph.type == prefab.location && ph.ambient == prefab.ambient).ToList();
			if(Persistence.GameData.mission.prize.GetComponent<Item>().canBeContained )
				toBeFilter.AddRange( phList.Where( ph => ph.isContainer ));
			PlaceHolder target = Utils.GetRandomElement(toBeFilter);

			if(target != null) {
				Item item = ItemBuilder.CreateItem(prefab, target.orientation);
				House.Instance.PlaceObject(item.gameObject, target, true);
				phList.Remove(target);
			}
			else {
        Debug.LogError("Didnt find a placeholder for the prize in location=" + prefab.location + ", ambient=" + prefab.ambient);
      }

			return phList;
		}


		//Note that this will leave a house without the quota defined if only up to the number of placeholders available
    public static void GenerateLootItemsByQuota(House house, List<PlaceHolder> phList) {
      Debug.Log("Generating loot");
			// A starred house reads the next row of the quota table.
			float[] itemsValueQuota = GameRules.ITEMS_VALUE_QUOTA[(int)house.neighborhood + (house.starred ? 1: 0)];
			int counter=0;
			foreach(PlaceHolder ph in phList) {
        // The placeholder's fraction of the way through the list selects the value; the 3rd of 10
        // passes 0.2.
        int value = Utils.GetResultFromDistribution(itemsValueQuota, (float)counter/(float)phList.Count());
				ItemBuilder builder = new ItemBuilder()
					.Tag("Loot")
					.Orientation(ph.orientation)
					.Location(ph.type)
					.Ambient(ph.ambient)
					.Style(house.style)
					.OnlyContained(ph.isContainer)
					.Neighborhood(house.neighborhood)
					.Value((Pickable.Value) value);
				Item item = builder.QueryRandomItem();
				if(item) {
					House.Instance.PlaceObject(item.gameObject, ph, true);
				} else {
					Debug.LogWarning("Not found an item with the properties: " + builder);
				}
				counter++;
			}
		}

    public static void GenerateDoors(House house, List<PlaceHolder> doorPh) {
      GameObject doors = new GameObject("Doors");

			foreach(PlaceHolder ph in doorPh) {
				Door.Level level = Door.CalculateSecurityLevel((int)house.neighborhood, 0);
				Item door = Door.QueryDoor(ph, level);
				// The door takes the placeholder's parent, its x, y and scale, so a flipped
				// placeholder gives a flipped door, while the door keeps its own z.
				door.transform.SetParent(ph.transform.parent, false);
				door.transform.localPosition = new Vector3(ph.transform.localPosition.x, ph.transform.localPosition.y, door.transform.localPosition.z);
				door.transform.localScale = ph.transform.localScale;
				// Detaching first takes the placeholder out of the hierarchy at once, since
				// Destroy only takes effect at the end of the frame.
				ph.transform.SetParent(null);
        Destroy(ph.gameObject);
			}
    }

		public static List<PlaceHolder> GenerateDog(List<PlaceHolder> phList) {
			// The chance is read from the saved game's neighborhood rather than the house's.
			if( Random.Range(0f, 1f) > GameRules.DOG_CHANCE[(int)Persistence.GameData.neighborhood])
				return phList;
			// A dog needs a floor placeholder with no orientation.
			PlaceHolder dogPh = Utils.GetRandomElement(phList.Where( p => p.type == PlaceHolder.Type.FLOOR && p.orientation == PlaceHolder.Orientation.NONE).ToArray());

      if(dogPh == null) {
        Debug.LogWarning("No place for a dog available");
        return phList;
      }

			Item dog = new ItemBuilder().Tag("Dog").QueryRandomItem();
			House.Instance.PlaceObject(dog.gameObject, dogPh, true);

			// The dog is given the room it stands in at its placed position.
			Map map = House.Instance.GetMapAtPosition(dog.transform.position);
			Room room = map.GetRoomAtPosition(dog.transform.position);
			dog.GetComponent<Dog>().room = room;

			phList.Remove(dogPh);

			return phList;
		}

		public static Alarm GenerateAlarm(House house, List<PlaceHolder> phList) {
			bool skipAlarm = Random.Range(0f, 1f) > GameRules.ALARM_CHANCE[(int)house.neighborhood];
			if(skipAlarm) return null;

			// An alarm panel only goes on an exterior wall facing south or west.
			PlaceHolder[] phArray = phList.Where( p => p.type == PlaceHolder.Type.WALL && p.ambient == Room.Ambient.EXTERIOR && (p.orientation == PlaceHolder.Orientation.SOUTH || p.orientation == PlaceHolder.Orientation.WEST)).ToArray();
      if(phArray.Length<=0) {
        Debug.Log("No place available for alarm");
        return null;
      }
      PlaceHolder ph = Utils.GetRandomElement(phArray);

			Item panel = new ItemBuilder().Tag("AlarmPanel").Orientation(ph.orientation).Ambient(ph.ambient).QueryRandomItem();
			AlarmPanel alarmPanel = panel.GetComponent<AlarmPanel>();
			House.Instance.PlaceObject(alarmPanel.gameObject, ph, true);
			phList.Remove(ph);

			// Each generated alarm gets its own new Alarm object, linked to the panel that can
			// hack it.
			GameObject alarmSystemObject = new GameObject("Alarm system");
			alarmSystemObject.AddComponent<Alarm>();
			alarmPanel.alarm = alarmSystemObject.GetComponent<Alarm>();
			return alarmPanel.alarm;
		}

		public static void GenerateAlarmSensors(House house, Alarm alarm) {
			if(!alarm)
				return;
			// Sensors can go on any door and on ground-floor windows only.
			Entrance[] doors = house.GetComponentsInChildren<Door>();
			Entrance[] baseWindows = house.GetMapAtFloor(0).GetComponentsInChildren<Window>(); //only 1st floor entrances are available to burglars
			Entrance[] entrances = new Entrance[ doors.Length + baseWindows.Length];
			System.Array.Copy(doors, entrances, doors.Length);
			System.Array.Copy(baseWindows, 0, entrances, doors.Length, baseWindows.Length);

			Pickable[] pickables = house.GetComponentsInChildren<Pickable>();

			int SENSORS_NUM = GameRules.ALARM_SENSORS[(int)house.neighborhood];
			for(int i=0; i<SENSORS_NUM; i++) {
				// The integer Random.Range excludes its maximum, so each sensor goes to an
				// entrance or a pickable with even odds, and the same target can be picked more
				// than once.
				switch( Random.Range(0, 2)) {
					case 0:
						Utils.GetRandomElement(entrances).AddAlarmSensor(alarm);
						Debug.Log("Alarm sensor connected to door");
						break;
					case 1:
						Utils.GetRandomElement(pickables).AddAlarmSensor(alarm);
						Debug.Log("Alarm sensor connected to item");
						break;
				}
			}
		}

    /// <summary>
    /// Each index swaps with one drawn around it with the given spread and clamped to the list, so
    /// the rough order, such as by depth, survives while nearby elements mix.
    /// </summary>
    private static List<PlaceHolder> Shuffle(List<PlaceHolder> list, float rate) {
      int lowFreqElemIndex, elemIndex;
      PlaceHolder aux;
      int offset = Mathf.RoundToInt(rate * list.Count);
      for(int i=0; i<list.Count; i++) {
        lowFreqElemIndex = i;
        elemIndex = Mathf.RoundToInt( Utils.RandomNormalDistribution(i, offset) );
        elemIndex = Mathf.Clamp( elemIndex, 0, list.Count-1);

        aux = list[lowFreqElemIndex];
        list[lowFreqElemIndex] = list[elemIndex];
        list[elemIndex] = aux;
      }
      return list;
    }

		/// <summary>
		/// A breadth-first search from the room under the Start-tagged object gives it depth 1 and
		/// each adjacent room one more than its neighbor; a room is queued again whenever a shorter
		/// depth is found, and unreachable rooms keep 0.
		/// </summary>
		public static void AssignDepthToRooms(House house) {
			GameObject start = GameObject.FindGameObjectWithTag("Start");
			if(start==null) {
				Debug.LogError("No start tile found");
				return;
			}
			List<Room> roomsToVisit = new List<Room>();
			Room currentRoom = house.GetRoomAtPosition(start.transform.position);
			currentRoom.depth = 1;
			roomsToVisit.Add(currentRoom);

			while( roomsToVisit.Count > 0) {
				Room room = roomsToVisit[0];
				roomsToVisit.RemoveAt(0);
				List<Room> adjRooms = room.GetAdjacentRooms();
				foreach(Room adjRoom in adjRooms) {
					if(adjRoom.depth ==0 || adjRoom.depth > room.depth + 1) {
						adjRoom.depth = room.depth + 1;
						roomsToVisit.Add(adjRoom);
          }
				}
			}
		}

		public static List<PlaceHolder> SortPlaceHoldersByDepth( List<PlaceHolder> phList) {
			foreach( PlaceHolder ph in phList) {
				if(ph.room==null) {
					Debug.Log(ph+ " has a room null");
				}
			}
			// OrderBy keeps equal depths in their existing order, and placeholders with no room
			// count as depth 0 and come first.
			return phList.OrderBy( ph => ph.room == null ? 0 : ph.room.depth).ToList<PlaceHolder>();
		}
  }

}

/*
 * Builds a house out of stacked floor maps and tracks where the player is inside it.
 * LoadMapsCorroutine reads a JSON index of map prefabs and picks either a debug house or a random
 * house in the current neighborhood. It then loads each floor prefab asynchronously and
 * instantiates it as a child, stacked by floor. InitializeMaps must run after loading, because it
 * works on those instances: it creates doors and fills placeholders through HouseBuilder in a
 * fixed order, then strips the leftover placeholders. During play, UpdateCurrentRoom follows the
 * player between maps and rooms, and other methods find maps, rooms and stairs by position or
 * floor.
 */
using static Persistence;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HouseScene
{
  // clase auxiliar
  public class MapPrefab
  {
    /// <summary>
    /// One entry of the JSON index: a prefab name relative to MAP_PATH, plus the house it belongs
    /// to. The neighborhood is compared against the integer value of Neighborhood.
    /// </summary>
    public string prefabName;
    public int neighborhood;
    public int house;
    public int floor;
  }

  public class House : MonoBehaviour
  {
    public enum Style
    {
      [StringValue("GENERIC")]
      GENERIC,
      [StringValue("RUSTIC")]
      RUSTIC,
      [StringValue("CLASSIC")]
      CLASSIC,
      [StringValue("MODERN")]
      MODERN,
      [StringValue("CHEAP")]
      CHEAP
    };

    /// <summary>
    /// Multiplied by a map's floor to get its y position, so floor 2 sits at y = 80 and floor -1 at
    /// y = -40.
    /// </summary>
    public static readonly int VERTICAL_SEPARATION_BETWEEN_MAPS = 40;
    private readonly string FULL_MAP_PATH = "Assets/Resources/Prefabs/Maps";
    /// <summary>
    /// Resources-relative root, so a prefab named X loads from Prefabs/Maps/X.
    /// </summary>
    private readonly string MAP_PATH = "Prefabs/Maps";
    private readonly string MAPS_JSON_DIRECTORY = "Prefabs/Maps/mapsPrefabs"; // Json con los nombres de mapa a cargar

    private static House _instance;
    public static House Instance => _instance;

    /// <summary>
    /// Awake fills this from child Map components. LoadMapsCorroutine then replaces it, first with
    /// prefab assets and then with their instances. Every lookup walks it in list order.
    /// </summary>
    public List<Map> maps;
    public Map currentMap;
    public bool starred;
    public Neighborhood neighborhood;
    public Style style;

    public bool isReady = false;

    /// <summary>
    /// Holds realtimeSinceStartup at the start of a timed phase, for the debug duration logs.
    /// </summary>
    private float timer;
    private float timerTotal;
    private Alarm alarm;
    private AudioSource exteriorSound;
    /// <summary>
    /// Room the player was in before the current UpdateCurrentRoom call, used to detect room
    /// changes.
    /// </summary>
    private Room previousRoom;

    private void Awake()
    {
      //   Singleton.
      if (Instance != null && Instance != this)
      {
        // Destroy is deferred to the end of the frame, so the duplicate still runs the line below
        // before it disappears.
        Destroy(gameObject);
      }
      else
      {
        _instance = this;
      }

      maps = new List<Map>(GetComponentsInChildren<Map>());
    }
    /// <summary>
    /// Has to be run as a coroutine and allowed to finish before InitializeMaps, which expects maps
    /// to hold placed instances.
    /// </summary>
    public IEnumerator LoadMapsCorroutine()
    {
      isReady = false;
      // Read before the debug override below, so in debug mode this field keeps the earlier
      // GameData value; InitializeMaps reads GameData.neighborhood again.
      neighborhood = GameData.neighborhood;

      timer = Time.realtimeSinceStartup;
      int debugNeighborhood = ((HeistGame)HeistGame.Instance).debugNeighborhood;
      int debugHouse = ((HeistGame)HeistGame.Instance).debugHouse;
      string[] mapsFileName;
      // The debug house is used only when both debug values are set; -1 in either one means a
      // random house.
      if (debugNeighborhood != -1 && debugHouse != -1)
      {
        GameData.neighborhood = (Neighborhood)debugNeighborhood;
        mapsFileName = GetDebugHouse((Neighborhood)debugNeighborhood, debugHouse);
      }
      else
      {
        mapsFileName = GetRandomHouseInNeighborhood(neighborhood);
      }

      // Cleared because Awake filled the list with whatever Map children already existed.
      maps = new List<Map>();

      // Se cargan asincronamente
      foreach (string file in mapsFileName)
      {
        float mapLoadStart = Time.realtimeSinceStartup;
        ResourceRequest req = Resources.LoadAsync<Map>(MAP_PATH + "/" + file);
        // Polls once per frame until the request completes, so floors load one after another.
        while (!req.isDone)
        {
          yield return 0;
        }
        Map map = (Map)req.asset;
        maps.Add(map);
        Debug.Log("*** " + map + " loaded in memory in " + (Time.realtimeSinceStartup - mapLoadStart) * 1000f + " ms");
      }

      // Second pass swaps each prefab asset for its instance at the same index, keeping the order
      // of the file list.
      for (int i = 0; i < maps.Count; i++)
      {

        Map map = Instantiate(maps[i]);
        map.transform.SetParent(gameObject.transform, false);
        // Parented without keeping world position, then placed in world space at x 0, with height
        // set by floor.
        map.transform.position = new Vector3(0, map.floor * VERTICAL_SEPARATION_BETWEEN_MAPS, 0);
        maps[i] = map;
      }

      Debug.Log("*** " + mapsFileName.Length + " maps loaded in memory in " + (Time.realtimeSinceStartup - timer) * 1000f + " ms");
      yield break;
    }
    public void InitializeMaps()
    {
      neighborhood = GameData.neighborhood;
      starred = GameData.starredHouse;
      timer = Time.realtimeSinceStartup;
      // Door placeholders are gathered from all children and turned into doors before each map
      // assigns entrances to its rooms.
      List<PlaceHolder> doors = new List<PlaceHolder>(GetComponentsInChildren<PlaceHolder>()).Where(ph => ph.type == PlaceHolder.Type.DOOR).ToList();
      HouseBuilder.GenerateDoors(this, doors);

      foreach (Map map in maps)
      {
        map.AsignEntrancesToRooms();
      }

      // Queried again after door generation, keeping only placeholders that are still free for
      // content.
      List<PlaceHolder> placeHolders = new List<PlaceHolder>(GetComponentsInChildren<PlaceHolder>()).FindAll(ph => ph.isAvailable == true);
      HouseBuilder.PopulatePlaceHoldersWithPredefinedContent(this, placeHolders);

      // Reset here, so the final log measures only from depth assignment onward.
      timer = Time.realtimeSinceStartup;
      HouseBuilder.AssignDepthToRooms(this);
      Debug.Log("Assign depth to rooms: " + (Time.realtimeSinceStartup - timer) * 1000f + " ms");
      
      placeHolders = HouseBuilder.SortPlaceHoldersByDepth(placeHolders);
      placeHolders = HouseBuilder.Shuffle(placeHolders);

      // The alarm may use exterior placeholders. They are removed right after, so the dog, safe
      // boxes, prize and loot go only indoors.
      alarm = HouseBuilder.GenerateAlarm(this, placeHolders);
      if (alarm)
      {
        alarm.transform.SetParent(Instance.transform);
      }
      placeHolders.RemoveAll(p => p.ambient == Room.Ambient.EXTERIOR);
      placeHolders = HouseBuilder.GenerateDog(placeHolders);
      HouseBuilder.GenerateSafeBoxes(this, placeHolders);
      placeHolders = HouseBuilder.PutPrizeInHouse(placeHolders);
      // The list is decimated before loot quotas are filled, so loot only goes into the remaining
      // slots.
      placeHolders = HouseBuilder.Decimate(this, placeHolders);
      HouseBuilder.GenerateLootItemsByQuota(this, placeHolders);

      // Sensors come after all content is placed and receive the alarm even when none was
      // generated.
      HouseBuilder.GenerateAlarmSensors(this, alarm);
      DisableUpstairsWindows();

      // Destroys still-free non-container placeholders first; HidePlaceHolders then strips sprites
      // from the ones that remain.
      RemoveUnusedPlaceHolders();
      HidePlaceHolders();
      Debug.Log("Initialize maps: " + (Time.realtimeSinceStartup - timer) * 1000f + " ms");
    }

    public void UpdateCurrentRoom()
    {
      // Captured before currentMap changes, so room changes can be detected across maps.
      if (currentMap != null) { previousRoom = currentMap.currentRoom; }

      Map previousMap = currentMap;
      currentMap = GetMapAtPosition(Player.Instance.transform.position);
      // If the player stands outside every map, the previous map stays current.
      if (currentMap == null) { currentMap = previousMap; }

      currentMap.UpdateCurrentRoom();

      // Sound and visibility are updated only when the room actually changes.
      if (previousRoom != currentMap.currentRoom)
      {

        if (currentMap.currentRoom.ambient == Room.Ambient.EXTERIOR)
        {
          // Crickets start only when entering the exterior from an interior room, or from no room
          // at all, so walking between exterior rooms does not restart the loop.
          if (previousRoom == null || previousRoom.ambient != Room.Ambient.EXTERIOR)
            exteriorSound = SoundManager.Instance.PlayLoopWithFadeIn("crickets", 0.8f, 1);
        }
        else if (exteriorSound != null && exteriorSound.clip.name == "crickets")
        {
          SoundManager.Instance.StopWithFadeOut(exteriorSound, 1);
        }

        currentMap.Show();
        currentMap.UpdateRoomsVisibility();

        if (previousMap != null && currentMap != previousMap)
        {
          // Hides the old map after one second. Invoke calls it by method name, so Map must keep a
          // method named Hide.
          previousMap.Invoke("Hide", 1);
        }
      }
    }

    private string[] GetRandomHouseInNeighborhood(Neighborhood neighborhood)
    {
      MapPrefab[] maps = LoadAllMapsFromJSON();
      int[] housesByNeighborhood = GetHousesFromNeighborhood(maps, neighborhood);

      // Each JSON entry is a floor, so a house id appears once per floor. With house 1 having
      // three floors and house 2 having one, house 1 is drawn three times out of four.
      int randomHouse = housesByNeighborhood.GetRandomElement();
      int counter = 0;  // Evitamos el bucle infinito
      // Rerolls while the pick repeats the last house in the same neighborhood. After at most
      // Length + 1 rerolls it accepts the repeat, for example when the neighborhood has only one
      // house.
      while (randomHouse == GameData.lastHouseVisited && (int)neighborhood == GameData.lastNeighborhoodVisited)
      {
        randomHouse = housesByNeighborhood.GetRandomElement();
        if (counter++ >= housesByNeighborhood.Length) break;
      }
      // Recorded so the next call can avoid repeating this house.
      GameData.lastHouseVisited = randomHouse;
      GameData.lastNeighborhoodVisited = (int)neighborhood;

      string[] mapFiles = GetFloorsByHouse(maps, randomHouse, neighborhood);

      return mapFiles.ToArray();
    }

    private string[] GetDebugHouse(Neighborhood neighborhood, int house)
    {
      MapPrefab[] maps = LoadAllMapsFromJSON();
      int[] housesByNeighborhood = GetHousesFromNeighborhood(maps, neighborhood);

      string[] mapFiles = GetFloorsByHouse(maps, house, neighborhood);

      // Only logs an error; the empty array is still returned and loading goes on with no maps.
      if (mapFiles.Length == 0)
      {
        Debug.LogError(string.Format("The house {0} in the neighborhood {1} doesnt exist", house, neighborhood));
      }

      return mapFiles.ToArray();
    }
    private MapPrefab[] LoadAllMapsFromJSON()
    {
      // A missing JSON asset leaves this empty array instead of null.
      MapPrefab[] maps = new MapPrefab[0];
      TextAsset json = Resources.Load(MAPS_JSON_DIRECTORY, typeof(TextAsset)) as TextAsset;
      if (json != null)
      {
        string jsonString = json.text;
        maps = Utils.JsonHelper.FromJson<MapPrefab>(jsonString);
      }
      Debug.Log(maps.Length + " maps found in JSON directory");

      return maps;
    }
    private int[] GetHousesFromNeighborhood(MapPrefab[] prefabs, Neighborhood neighborhood)
    {
      List<int> houses = new List<int>();
      foreach (MapPrefab map in prefabs)
      {
        if (map.neighborhood == (int)neighborhood)
        {
          houses.Add(map.house);
        }
      }
      return houses.ToArray();
    }
    /// <summary>
    /// Returns prefab names in JSON order; vertical placement comes from each Map's own floor, not
    /// from this order.
    /// </summary>
    private string[] GetFloorsByHouse(MapPrefab[] prefabs, int house, Neighborhood neighborhood)
    {
      List<string> floors = new List<string>();
      foreach (MapPrefab map in prefabs)
      {
        if (map.house == house && map.neighborhood == (int)neighborhood)
        {
          floors.Add(map.prefabName);
        }
      }
      return floors.ToArray();
    }

    void Start()
    {
    }

    public void RemoveUnusedPlaceHolders()
    {
      PlaceHolder[] placeholders = GetComponentsInChildren<PlaceHolder>();
      foreach (PlaceHolder ph in placeholders)
      {
        // Containers are kept even when empty.
        if (ph.isAvailable && !ph.isContainer)
        {
          Destroy(ph.gameObject);
        }
      }
    }

    public void HidePlaceHolders()
    {
      PlaceHolder[] placeholders = GetComponentsInChildren<PlaceHolder>();
      foreach (PlaceHolder ph in placeholders)
      {
        // Only the SpriteRenderer component is destroyed; the placeholder objects themselves stay.
        SpriteRenderer sr = ph.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
          Destroy(sr);
        }
      }
    }

    public Map GetMapAtPosition(Vector2 pos)
    {
      // Returns the first map whose Contains accepts the position, so list order decides any
      // overlap.
      foreach (Map map in maps)
      {
        if (map.Contains(pos))
        {
          return map;
        }
      }

      Debug.LogWarning("No room at position " + pos);
      return null;
    }

    /// <summary>
    /// Returns null when either lookup fails; a missing map produces two warnings, one from
    /// GetMapAtPosition and one here.
    /// </summary>
    public Room GetRoomAtPosition(Vector2 pos)
    {
      Map map = GetMapAtPosition(pos);
      if (map == null)
      {
        Debug.LogWarning("No map at position " + pos);
        return null;
      }

      Room room = map.GetRoomAtPosition(pos);
      if (room == null)
      {
        Debug.LogWarning("No room at position " + pos);
        return null;
      }

      return room;
    }

    public void AddSensor(Alarm alarm, GameObject randomTile)
    {
      AlarmTrigger trigger = Instantiate(Resources.Load<AlarmTrigger>("Prefabs/Others/AlarmTrigger"));
      trigger.Alarm = alarm;
      trigger.transform.SetParent(randomTile.transform, false);
      // Set in world space after parenting, offset one unit right and one unit up from the tile.
      trigger.transform.position = randomTile.transform.position + (Vector3)Utils.RIGHT + (Vector3)Utils.UP;
    }

    /// <summary>
    /// Going down from floor 1 searches floor 0 for its stairs marked UP, the ones the player
    /// arrives at. Returns null with an error when there is no such floor or no such stairs.
    /// </summary>
    public Stairs GetExitDownStairs()
    {
      int floor = currentMap.floor;
      Map downMap = null;
      foreach (Map map in maps)
      {
        if (map.floor == floor - 1)
        {
          downMap = map;
          break;
        }
      }

      if (downMap != null)
      {
        Stairs stair = downMap.GetStairsObject(Stairs.Direction.UP);
        if (stair != null)
        {
          return stair;
        }
      }
      Debug.LogError("There are no stairs up in the map " + downMap);
      return null;
    }

    /// <summary>
    /// Mirror of GetExitDownStairs: looks on the floor above for its stairs marked DOWN.
    /// </summary>
    public Stairs GetExitUpStairs()
    {
      int floor = currentMap.floor;
      Map upMap = null;
      foreach (Map map in maps)
      {
        if (map.floor == floor + 1)
        {
          upMap = map;
          break;
        }
      }

      if (upMap != null)
      {
        Stairs stair = upMap.GetStairsObject(Stairs.Direction.DOWN);
        if (stair != null)
        {
          return stair;
        }
      }

      Debug.LogError("There are no stairs down in the map " + upMap);
      return null;
    }



    public void PlaceObject(GameObject obj, PlaceHolder ph, bool disablePlaceHolder = true)
    {
      // Placeholders already taken are ignored silently.
      if (!ph.isAvailable) { return; }
      int extraOffset = 0;
      // A child acts as an anchor. The object takes the child's local x and y, keeps its own z,
      // and the child's height in pixels (local y times PIXELS_PER_UNIT, rounded) becomes an extra
      // sorting offset. The anchor is destroyed after use.
      if (ph.transform.childCount > 0)
      {
        obj.transform.SetParent(ph.transform, false);
        Transform t = ph.transform.GetChild(0);
        obj.transform.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, obj.transform.localPosition.z);
        extraOffset = Mathf.RoundToInt(t.localPosition.y * Constants.PIXELS_PER_UNIT);
        Destroy(ph.transform.GetChild(0).gameObject);
      }
      else
      {
        obj.transform.SetParent(ph.transform, false);
        // Without an anchor, the object is lifted by the tile height converted to units, plus the
        // tile center offset.
        obj.transform.localPosition = new Vector3(0, ph.tileHeightPixels * Constants.UNITS_PER_PIXEL, obj.transform.localPosition.z) + (Vector3)BaseGame.TILE_CENTER_OFFSET;
      }

      // Container content is hidden and deactivated and needs a Pickable component. In a safe box
      // its value is scaled by VALUE_SAFEBOX_MULTIPLIER and rounded.
      if (ph.isContainer)
      {
        Pickable pickable = obj.GetComponent<Pickable>();
        pickable.hidden = true;
        obj.gameObject.SetActive(false);
        if (ph.isSafeBox)
          pickable.realValue = Mathf.RoundToInt(pickable.realValue * GameRules.VALUE_SAFEBOX_MULTIPLIER);
      }
      else
      {
        SuperTiled2Unity.OverheadSorterStatic sorter = obj.GetComponent<SuperTiled2Unity.OverheadSorterStatic>();

        // A new sorter gets tileHeightPixels + extraOffset; an existing one adds both to its
        // current offset.
        if (sorter == null)
        {
          obj.gameObject.AddComponent<SuperTiled2Unity.OverheadSorterStatic>();
          obj.GetComponent<SuperTiled2Unity.OverheadSorterStatic>().offset = ph.tileHeightPixels + extraOffset;
        }
        else
        {
          Debug.Log(string.Format("Object {0} offset= {1} + {2} + {3}", obj.name, sorter.offset, ph.tileHeightPixels, extraOffset));
          sorter.offset = sorter.offset + ph.tileHeightPixels + extraOffset;
        }
      }

      // Passing false leaves the placeholder free for more objects.
      if (disablePlaceHolder) ph.isAvailable = false;

      // For non-containers, checks that a map and a room lie half a unit above the placeholder and
      // logs an error if not; the object stays placed either way.
      if (!ph.isContainer)
      {
        Map map = GetMapAtPosition(ph.transform.position);
        if (map == null)
        {
          Debug.LogError("No map at " + ph.transform.position);
          return;
        }

        Vector2 pos = ph.transform.position + (Vector3)Utils.UP / 2;

        Room room = map.GetRoomAtPosition(pos);
        if (room == null)
        {
          Debug.LogError("No room at " + pos);
          return;
        }
      }
    }



    /// <summary>
    /// Concatenates each map's tiles in the order of maps.
    /// </summary>
    public List<GameObject> GetAllFloorTilesInside()
    {
      List<GameObject> tiles = new List<GameObject>();

      foreach (Map map in maps)
      {
        tiles.AddRange(map.GetAllFloorTilesInside());
      }

      return tiles;
    }

    public void OnExit()
    {
      if (alarm != null)
      {
        alarm.Stop();
      }
    }
    /// <summary>
    /// Applies to every floor except 0, including negative floors.
    /// </summary>
    public void DisableUpstairsWindows()
    {
      foreach (Map map in maps)
      {
        if (map.floor != 0)
        {
          map.DisableAllWindows();
        }
      }
    }
    public bool HasAlarm()
    {
      return alarm != null;
    }

    /// <summary>
    /// Returns the first map on that floor, or null.
    /// </summary>
    public Map GetMapAtFloor(int floor) { return maps.Find(m => m.floor == floor); }

    /// <summary>
    /// Deactivates whole GameObjects, unlike Hide; if currentMap is null, every map is deactivated.
    /// </summary>
    public void HideAllMapsExceptCurrent()
    {
      foreach (Map map in maps)
      {
        map.gameObject.SetActive(currentMap == map);
      }
    }
  }
}

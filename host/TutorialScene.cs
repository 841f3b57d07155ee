// Stands in for the Unity scene file Tutorial: the grey cat's house, IntroGame with its triggers, the player, the camera and the HUD.
using HouseScene;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class TutorialScene
{
    /// <summary>
    /// Resources path of the tutorial's loot. Register creates the item under it and Build loads it
    /// back for IntroGame, so both must read this one constant.
    /// </summary>
    const string ITEM_TO_STEAL = "Prefabs/Tutorial/package";

    /// <summary>
    /// This must run before the scene loads. Build is handed to SceneManager only here, and the
    /// prefabs and loot item that Build fetches through Resources.Load are registered here as well.
    /// </summary>
    public static void Register()
    {
        SceneManager.RegisterScene("Tutorial", Build);
        HeistParts.RegisterPrefabs();
        HeistContent.LootItem(ITEM_TO_STEAL, Pickable.Value.HIGH, PlaceHolder.Type.FLOOR, PlaceHolder.Orientation.NONE,
            Room.Ambient.INTERIOR, true, (0, 0)).gameObject.AddComponent<PlainName>();
    }

    // yard j 0-1 (Start, dog), doorway (2,2), living room j 3-6 (grey cat), door (6,4) to the study i 7-8 (safe box)
    static void Build()
    {
        HeistParts.BuildCamera();
        HeistParts.BuildHud(false).heatMeter.gameObject.SetActive(false);
        HeistParts.BuildPlayer();

        GameObject house = Ui.Make("House");
        MapBuilder m = new MapBuilder("GreyCatHouse", 0, house);
        Room yard = m.Room("Yard", Room.Ambient.EXTERIOR, 0, 0, 5, 1);
        Room living = m.Room("Living", Room.Ambient.INTERIOR, 0, 3, 5, 6);
        Room study = m.Room("Study", Room.Ambient.INTERIOR, 7, 3, 8, 6);
        // Tiles (2,2) and (6,4) fall outside every rectangle above, so each is added on its own to
        // the room it opens into.
        m.Tile(living, 2, 2);
        m.Tile(study, 6, 4);
        m.Start(0, 0);

        GameObject door = Ui.Make("Door", study.gameObject, MapBuilder.Corner(6, 4));
        // A negative x scale makes Map.AsignEntrancesToRooms look for the door's two rooms along
        // Utils.RIGHT instead of UP. The sides are then the neighbours of (6,4) along that axis:
        // (7,4) in the study and (5,4) in the living room.
        door.transform.localScale = new Vector3(-1, 1, 1);
        HeistContent.MakeDoor(door, PlaceHolder.Orientation.SOUTH, Door.Level.EASY);

        GameObject spot = Ui.Make("SafeSpot", study.gameObject, MapBuilder.Corner(8, 6));
        HeistContent.Trigger(spot, null, BaseGame.TILE_CENTER_OFFSET, 0);
        SafeBox safe = Object.Instantiate(Resources.Load<SafeBox>("Prefabs/Items/SafeBoxes/safe_south_easy"), spot.transform);
        safe.name = "SafeBox";
        safe.transform.localPosition = new Vector3(1, 0, BaseGame.Z_DEPTH_HIGH);
        // EXTERIOR keeps it out of the loot InitializeMaps deals, so IntroGame can fill it
        safe.GetComponentInChildren<PlaceHolder>(true).ambient = Room.Ambient.EXTERIOR;
        Figure("GreyCat", living, 5, 6);
        Figure("Dog", yard, 5, 1);
        house.AddComponent<House>();

        IntroGame game = Ui.Make("IntroGame").AddComponent<IntroGame>();
        game.itemToStealPrefab = Resources.Load<Item>(ITEM_TO_STEAL);
        // Each trigger is centred on the tile it watches: the doorway at (2,2), the cat at (5,6)
        // and the dog at (5,1). The doorway gets a 1 by 0.5 box and each figure a 3 by 1.5 box.
        Trigger(game, "RoomTrigger", TutorialSceneTrigger.Location.ROOM, 2, 2, new Vector2(1, 0.5f));
        Trigger(game, "GreyCatTrigger", TutorialSceneTrigger.Location.GREY_CAT, 5, 6, new Vector2(3, 1.5f));
        Trigger(game, "DogTrigger", TutorialSceneTrigger.Location.DOG, 5, 1, new Vector2(3, 1.5f));
    }

    static Vector3 Centre(int i, int j)
    {
        // The tile's corner plus TILE_CENTER_OFFSET, which is half of UP plus RIGHT.
        return MapBuilder.Corner(i, j) + (Vector3)BaseGame.TILE_CENTER_OFFSET;
    }

    static void Figure(string name, Room room, int i, int j)
    {
        // The sprite is found by the figure's name, so "GreyCat" needs a sprite at
        // "Sprites/Characters/GreyCat".
        Ui.Make(name, room.gameObject, Centre(i, j)).AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Characters/" + name);
    }

    static void Trigger(IntroGame game, string name, TutorialSceneTrigger.Location location, int i, int j, Vector2 size)
    {
        GameObject go = Ui.Make(name, game.gameObject, Centre(i, j));
        go.AddComponent<TutorialSceneTrigger>().location = location;
        BoxCollider2D area = go.AddComponent<BoxCollider2D>();
        // As a trigger, the box reports overlaps without blocking movement.
        area.isTrigger = true;
        area.size = size;
    }
}

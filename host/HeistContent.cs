// Stands in for the Unity prefab files under Prefabs/Items and Prefabs/Maps: the heist item library and the neighbourhood maps.
using System.Collections.Generic;
using HouseScene;
using SuperTiled2Unity;
using UnityEngine;

/// <summary>
/// Builds, in one Register pass, the prefabs the heist scenes use: doors and safes for two facings
/// and every level, the alarm panel, the dog, loot from four tables, unique prizes, two special
/// items and four house floor maps. Each prefab is made with GameObject.CreatePrefab and recorded
/// with Resources.Register under its path; Register itself later loads the gramophone back by that
/// path. NewItem gives every placeable object an Item in the generic neighbourhood, which the loot
/// and prize code then overrides. MapBuilder lays floors out tile by tile, reusing MakeDoor and
/// Trigger from here.
/// </summary>
public static class HeistContent
{
    const string ITEMS = "Prefabs/Items/";
    /// <summary>
    /// Every wall item, door and safe gets one prefab per facing here, filed under the lower-cased
    /// facing name.
    /// </summary>
    static readonly PlaceHolder.Orientation[] FACINGS = { PlaceHolder.Orientation.SOUTH, PlaceHolder.Orientation.NORTH };
    /// <summary>
    /// Box offsets from the first box, x rightwards and y upwards: 0 is one box, 1 two side by
    /// side, 2 two stacked downwards, 3 an L of three. LootItem sizes the sprite to their bounding
    /// box at 24 per box, so shape 3 gets 48 by 48.
    /// </summary>
    static readonly (int x, int y)[][] SHAPES =
    {
        new[] { (0, 0) }, new[] { (0, 0), (1, 0) }, new[] { (0, 0), (0, -1) }, new[] { (0, 0), (1, 0), (0, -1) }
    };
    // name, value, shape index; floor rows can also go in containers
    static readonly (string name, int value, int shape)[] FLOOR_LOOT =
    {
        ("newspaper", 0, 0), ("toaster", 1, 1), ("radio", 2, 1), ("gramophone", 3, 2), ("laptop", 4, 1), ("jewel_box", 5, 0)
    };
    static readonly (string name, int value, int shape)[] WALL_LOOT =
    {
        ("calendar", 0, 0), ("clock", 1, 2), ("mirror", 2, 2), ("painting", 3, 1), ("tapestry", 4, 3), ("masterpiece", 5, 1)
    };
    static readonly (string name, int value, int shape)[] CLASSIC_FLOOR_LOOT =
    {
        ("amphora", 2, 2), ("bust", 3, 2), ("golden_chalice", 4, 0), ("jewelled_egg", 5, 0)
    };
    static readonly (string name, int value, int shape)[] CLASSIC_WALL_LOOT =
    {
        ("old_map", 2, 1), ("portrait", 3, 2), ("landscape", 4, 1), ("old_master", 5, 3)
    };
    /// <summary>
    /// The middle column is a neighbourhood index, cast to Persistence.Neighborhood in Register,
    /// not a value. Every prize is registered as UNIQUE.
    /// </summary>
    static readonly (string name, int neighborhood, int shape)[] PRIZES =
    {
        ("silver_watch", 0, 0), ("jade_statue", 1, 2), ("royal_tiara", 2, 1)
    };

    public static void Register()
    {
        foreach (PlaceHolder.Orientation o in FACINGS)
        {
            string facing = o.ToString().ToLower();
            // One door per facing and Door.Level value, named by both in lower case, so a new
            // level gets its prefab without touching this loop.
            foreach (Door.Level level in System.Enum.GetValues(typeof(Door.Level)))
            {
                MakeDoor(Prefab(ITEMS + "Doors/door_" + facing + "_" + level.ToString().ToLower(), "Door"), o, level);
            }
            foreach (SafeBox.SecurityLevel level in System.Enum.GetValues(typeof(SafeBox.SecurityLevel)))
            {
                MakeSafeBox(ITEMS + "SafeBoxes/safe_" + facing + "_" + level.ToString().ToLower(), o, level);
            }
        }
        MakeAlarmPanel();
        MakeDog();
        RegisterLoot(FLOOR_LOOT, House.Style.GENERIC);
        RegisterLoot(WALL_LOOT, House.Style.GENERIC);
        RegisterLoot(CLASSIC_FLOOR_LOOT, House.Style.CLASSIC);
        RegisterLoot(CLASSIC_WALL_LOOT, House.Style.CLASSIC);

        // Loads back the gramophone that RegisterLoot registered under Floor/, so this must stay
        // after the loot calls. It adds a Gramophone script and a looping Music source half a unit
        // above the item.
        GameObject gramophone = Resources.Load<GameObject>(ITEMS + "Floor/gramophone");
        gramophone.AddComponent<Gramophone>();
        gramophone.GetComponent<Pickable>().soundClip = "gramophone";
        AudioSource music = Ui.Make("Music", gramophone, new Vector3(0, 0.5f, 0)).AddComponent<AudioSource>();
        music.clip = Resources.Load<AudioClip>("SFX/gramophone_music");
        music.loop = true;

        foreach (var prize in PRIZES)
        {
            // Prizes are facing-less floor items that can go in containers and are never
            // disposable. Each is tied to the neighbourhood given in its row.
            Item item = LootItem(ITEMS + "Unique/" + prize.name, Pickable.Value.UNIQUE, PlaceHolder.Type.FLOOR, PlaceHolder.Orientation.NONE,
                Room.Ambient.INTERIOR, true, SHAPES[prize.shape]);
            item.neighborhood = (Persistence.Neighborhood)prize.neighborhood;
            item.GetComponent<Pickable>().disposable = false;
        }
        foreach (string special in new[] { "access_card", "elevator_key" })
        {
            Item item = LootItem(ITEMS + "Special/" + special, Pickable.Value.NONE, PlaceHolder.Type.FLOOR, PlaceHolder.Orientation.NONE,
                Room.Ambient.INTERIOR, true, SHAPES[0]);
            // Resetting the tag undoes the "Loot" tag LootItem set, so these two are not tagged
            // like ordinary loot.
            item.gameObject.tag = "Untagged";
            item.automaticGeneration = false;
            item.GetComponent<Pickable>().disposable = false;
        }
        RegisterMaps();
    }

    /// <summary>
    /// Wall tables are told from floor tables by array identity, so a new wall table must be added
    /// to this check. Wall rows give one prefab per facing, cannot be contained and carry an
    /// orientation. Floor rows give one facing-less prefab under Floor/ that can be contained.
    /// Example: ("clock", 1, 2) yields Wall/south/clock and Wall/north/clock, each one box wide and
    /// two tall.
    /// </summary>
    static void RegisterLoot((string name, int value, int shape)[] rows, House.Style style)
    {
        bool wall = rows == WALL_LOOT || rows == CLASSIC_WALL_LOOT;
        foreach (var row in rows)
        {
            foreach (PlaceHolder.Orientation o in wall ? FACINGS : new[] { PlaceHolder.Orientation.NONE })
            {
                string folder = wall ? "Wall/" + o.ToString().ToLower() + "/" : "Floor/";
                Item item = LootItem(ITEMS + folder + row.name, (Pickable.Value)row.value, wall ? PlaceHolder.Type.WALL : PlaceHolder.Type.FLOOR,
                    o, Room.Ambient.INTERIOR, !wall, SHAPES[row.shape]);
                item.style = style;
                item.neighborhood = style == House.Style.CLASSIC ? Persistence.Neighborhood.MUSEUM : Persistence.Neighborhood.GENERIC;
            }
        }
    }

    // A Pickable prefab named after the path leaf, tag "Loot", GENERIC neighbourhood and style. Shape boxes are in box units from the
    // first box, which sits on the sprite centre (where a drag holds the item); the sprite spans the boxes.
    public static Item LootItem(string path, Pickable.Value value, PlaceHolder.Type location, PlaceHolder.Orientation o, Room.Ambient ambient,
        bool canBeContained, params (int x, int y)[] shapeBoxes)
    {
        // The name is the last path segment: ".../Floor/toaster" gives prefab toaster and shape
        // prefab toaster_shape.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        GameObject go = Prefab(path, name);
        go.tag = "Loot";
        go.transform.localPosition = new Vector3(0, 0, BaseGame.Z_DEPTH_HIGH);
        GameObject shape = GameObject.CreatePrefab(name + "_shape");
        // The bounds start at 0 because the first box sits at the origin. Boxes (0,0), (1,0),
        // (0,-1) give x 0..1 and y -1..0, so w = h = 2.
        int x0 = 0, x1 = 0, y0 = 0, y1 = 0;
        foreach (var (x, y) in shapeBoxes)
        {
            GameObject box = Ui.Make("Box", shape, new Vector3(x, y, 0));
            box.AddComponent<Box>();
            box.AddComponent<SpriteRenderer>().sprite = Art("Sprites/GUI/box");
            x0 = Mathf.Min(x0, x);
            x1 = Mathf.Max(x1, x);
            y0 = Mathf.Min(y0, y);
            y1 = Mathf.Max(y1, y);
        }
        int w = x1 - x0 + 1, h = y1 - y0 + 1;
        go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/Items/" + name, w * 24, h * 24);
        // The click box is 1 by 1 whatever the shape.
        Clickable(go, 1, 1);
        Item item = NewItem(go, location, o, ambient);
        item.value = value;
        item.canBeContained = canBeContained;
        go.AddComponent<Pickable>().shape = shape;
        return item;
    }

    // A door on go (a prefab root, or a map object for doors placed directly): its sprites, click collider, wall Item, Door or
    // ElectronicDoor, "Collider" child and the TriggerTop / TriggerBottom areas; child 0 is the reader light when electronic.
    // The click collider stays off the centres of the tiles around the door, so "click Tile i,j" there walks.
    public static Door MakeDoor(GameObject go, PlaceHolder.Orientation o, Door.Level level, bool electronic = false)
    {
        go.tag = "Door";
        // Only z changes, so a door built on a map object keeps its tile position.
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, BaseGame.Z_DEPTH_HIGH);
        string art = "Sprites/Items/door_" + o.ToString().ToLower();
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Ui.Sprite(art + "_closed", 48, 72);
        go.AddComponent<OverheadSorterDynamic>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.6f, 0.8f);
        NewItem(go, PlaceHolder.Type.WALL, o, Room.Ambient.INTERIOR).automaticGeneration = false;
        if (electronic)
        {
            // Created before Collider and the triggers, which is what makes it child 0.
            Ui.Make("ReaderLight", go, new Vector3(0.5f, 1, 0)).AddComponent<SpriteRenderer>().sprite = Art("Sprites/Items/reader_light");
        }
        Door door = electronic ? go.AddComponent<ElectronicDoor>() : go.AddComponent<Door>();
        door.level = level;
        // The front and exposed views share the same closed sprite, and likewise the same open
        // sprite.
        door.closedFrontSprite = door.closedExposedSprite = renderer.sprite;
        door.openFrontSprite = door.openExposedSprite = Ui.Sprite(art + "_open", 48, 72);
        door.collider = Ui.Make("Collider", go);
        // Both triggers sit at the door origin at local z 5, with Trigger's 1 by 0.5 box.
        door.triggerTop = Trigger(go, "TriggerTop", Vector2.zero, 5).gameObject;
        door.triggerBottom = Trigger(go, "TriggerBottom", Vector2.zero, 5).gameObject;
        return door;
    }

    /// <summary>
    /// Makes one safe per facing and security level. The art depends only on the level, so both
    /// facings share sprites. The Inside child is a container placeholder, flagged as a safe box,
    /// with the safe's facing.
    /// </summary>
    static void MakeSafeBox(string path, PlaceHolder.Orientation o, SafeBox.SecurityLevel level)
    {
        GameObject go = Prefab(path, "SafeBox");
        go.tag = "SafeBox";
        go.transform.localPosition = new Vector3(0, 0, BaseGame.Z_DEPTH_HIGH);
        string art = "Sprites/Items/safe_" + level.ToString().ToLower();
        go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite(art, 24, 24);
        Clickable(go, 1, 1);
        NewItem(go, PlaceHolder.Type.WALL, o, Room.Ambient.INTERIOR).automaticGeneration = false;
        SafeBox safe = go.AddComponent<SafeBox>();
        safe.level = level;
        safe.spriteClosed = go.GetComponent<SpriteRenderer>().sprite;
        safe.spriteOpen = Ui.Sprite(art + "_open", 24, 24);
        safe.openSound = "safe_open";
        safe.closeSound = "safe_close";
        PlaceHolder inside = Ui.Make("Inside", go).AddComponent<PlaceHolder>();
        inside.isContainer = inside.isSafeBox = true;
        inside.orientation = o;
    }

    /// <summary>
    /// The panel exists only as a south-facing exterior wall item. Its FlashingLight child sits 0.8
    /// up and starts on the red sprite.
    /// </summary>
    static void MakeAlarmPanel()
    {
        GameObject go = Prefab(ITEMS + "alarm_panel", "AlarmPanel");
        go.tag = "AlarmPanel";
        go.transform.localPosition = new Vector3(0, 0, BaseGame.Z_DEPTH_HIGH);
        go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/Items/alarm_panel", 24, 24);
        Clickable(go, 1, 1);
        NewItem(go, PlaceHolder.Type.WALL, PlaceHolder.Orientation.SOUTH, Room.Ambient.EXTERIOR).automaticGeneration = false;
        AlarmPanel panel = go.AddComponent<AlarmPanel>();
        panel.redFlash = Ui.Sprite("Sprites/Items/alarm_red_flash", 8, 8);
        panel.greenFlash = Ui.Sprite("Sprites/Items/alarm_green_flash", 8, 8);
        panel.flashingLight = Ui.Make("FlashingLight", go, new Vector3(0, 0.8f, 0));
        panel.flashingLight.AddComponent<SpriteRenderer>().sprite = panel.redFlash;
    }

    static void MakeDog()
    {
        GameObject go = Prefab(ITEMS + "dog", "Dog");
        go.tag = "Dog";
        go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/Items/dog", 36, 24);
        NewItem(go, PlaceHolder.Type.FLOOR, PlaceHolder.Orientation.NONE, Room.Ambient.INTERIOR).automaticGeneration = false;
        go.AddComponent<Dog>();
        // Idle goes to Barking while the Bark bool is true and returns when it is false. An event
        // named Bark fires in the Barking state at time 1.
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Dog").AddState("Idle").AddState("Barking")
            .AddTransition("Idle", "Barking", boolName: "Bark").AddTransition("Barking", "Idle", boolName: "Bark", boolValue: false)
            .AddEvent("Barking", "Bark", 1f);
        // The dog's only collider is this 6 by 3 trigger, centred on the dog.
        BoxCollider2D range = go.AddComponent<BoxCollider2D>();
        range.isTrigger = true;
        range.size = new Vector2(6, 3);
    }

    static Item NewItem(GameObject go, PlaceHolder.Type location, PlaceHolder.Orientation o, Room.Ambient ambient)
    {
        Item item = go.AddComponent<Item>();
        item.location = location;
        item.orientation = o;
        item.ambient = ambient;
        item.neighborhood = Persistence.Neighborhood.GENERIC;
        return item;
    }

    static GameObject Prefab(string path, string name)
    {
        GameObject go = GameObject.CreatePrefab(name);
        Resources.Register(path, go);
        return go;
    }

    static Sprite Art(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// The box is centred on x and raised so it rises from just below the origin. For h = 1 the
    /// offset is 0.4, so the box covers y -0.1 to 0.9.
    /// </summary>
    static void Clickable(GameObject go, float w, float h)
    {
        BoxCollider2D click = go.AddComponent<BoxCollider2D>();
        click.size = new Vector2(w, h);
        click.offset = new Vector2(0, h / 2f - 0.1f);
    }

    // TriggerByPlayer + trigger BoxCollider2D (1, 0.5) on go (name null) or on a new child so named at local z.
    public static BoxCollider2D Trigger(GameObject go, string name, Vector2 offset, float z)
    {
        GameObject trigger = name == null ? go : Ui.Make(name, go, new Vector3(0, 0, z));
        trigger.AddComponent<TriggerByPlayer>();
        BoxCollider2D collider = trigger.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.offset = offset;
        collider.size = new Vector2(1, 0.5f);
        return collider;
    }

    /// <summary>
    /// Each floor is built by one MapBuilder and registered under Prefabs/Maps by its name. Rooms
    /// must exist before the Start and Door calls that refer to them, because those look tiles up
    /// in the builder's coordinate map. Rich0 and Rich0_1 are floors 0 and 1, with their stairs on
    /// the same tile (0,7).
    /// </summary>
    static void RegisterMaps()
    {
        const PlaceHolder.Type F = PlaceHolder.Type.FLOOR, W = PlaceHolder.Type.WALL;
        const PlaceHolder.Orientation N = PlaceHolder.Orientation.NORTH, S = PlaceHolder.Orientation.SOUTH,
            E = PlaceHolder.Orientation.EAST, WE = PlaceHolder.Orientation.WEST;
        const Room.Ambient IN = Room.Ambient.INTERIOR, OUT = Room.Ambient.EXTERIOR;

        // POOR: yard j 0-1, wall row j 2, living i 0-4 j 3-7, wall column i 5, bedroom i 6-7 j 3-7
        MapBuilder m = new MapBuilder("Poor0", 0);
        Room yard = m.Room("Yard", OUT, 0, 0, 7, 1);
        Room living = m.Room("Living", IN, 0, 3, 4, 7);
        Room bedroom = m.Room("Bedroom", IN, 6, 3, 7, 7);
        m.Start(0, 0);
        // Tile (2,2) lies in the wall row. SOUTH makes (2,3), a living-room tile, the owner, so
        // the door tile joins the living room.
        m.Door(2, 2, S);
        // (5,5) lies in the wall column. WEST makes the bedroom tile (6,5) the owner.
        m.Door(5, 5, WE);
        m.Spot(yard, 1, 1, W, S);
        m.Spot(yard, 6, 1, W, S);
        m.Spot(yard, 4, 0, F);
        m.Spot(living, 1, 7, W, S);
        m.Spot(living, 3, 7, W, S);
        m.Spot(living, 0, 4, W, WE);
        m.Spot(living, 1, 4, F);
        m.Spot(living, 3, 5, F);
        m.Container(living, 4, 7);
        m.Spot(bedroom, 6, 7, W, S);
        m.Spot(bedroom, 7, 4, W, E);
        m.Spot(bedroom, 7, 6, F);
        m.Container(bedroom, 6, 3);
        m.Register();

        // MEDIUM: yard, then hall / kitchen / study behind two inner walls
        m = new MapBuilder("Medium0", 0);
        yard = m.Room("Yard", OUT, 0, 0, 7, 1);
        Room hall = m.Room("Hall", IN, 0, 3, 3, 7);
        Room kitchen = m.Room("Kitchen", IN, 5, 3, 7, 4);
        Room study = m.Room("Study", IN, 5, 6, 7, 7);
        m.Start(7, 0);
        m.Door(1, 2, S);
        // (4,3) WEST belongs to the kitchen through (5,3), and (6,5) NORTH to the study through
        // (6,6).
        m.Door(4, 3, WE);
        m.Door(6, 5, N);
        m.Spot(yard, 0, 1, W, S);
        m.Spot(yard, 5, 1, W, S);
        m.Spot(yard, 3, 0, F);
        m.Spot(hall, 0, 7, W, S);
        m.Spot(hall, 2, 7, W, S);
        m.Spot(hall, 0, 5, W, WE);
        m.Spot(hall, 2, 4, F);
        m.Spot(hall, 1, 6, F);
        m.Container(hall, 3, 7);
        m.Spot(kitchen, 7, 3, W, E);
        m.Spot(kitchen, 5, 4, F);
        m.Spot(study, 5, 7, W, S);
        m.Spot(study, 7, 7, W, N);
        m.Spot(study, 7, 6, F);
        m.Container(study, 6, 7);
        m.Register();

        // RICH: yard, lounge, dining, office; stairs to a first floor with a bedroom and a dressing room
        m = new MapBuilder("Rich0", 0);
        yard = m.Room("Yard", OUT, 0, 0, 7, 1);
        Room lounge = m.Room("Lounge", IN, 0, 3, 4, 7);
        Room dining = m.Room("Dining", IN, 6, 3, 7, 4);
        Room office = m.Room("Office", IN, 6, 6, 7, 7);
        m.Start(3, 0);
        m.Door(3, 2, S);
        m.Door(5, 3, WE);
        m.Door(7, 5, N);
        m.Spot(yard, 0, 1, W, S);
        m.Spot(yard, 6, 1, W, S);
        m.Spot(yard, 7, 0, F);
        m.Spot(lounge, 1, 7, W, S);
        m.Spot(lounge, 3, 7, W, S);
        m.Spot(lounge, 0, 5, W, WE);
        m.Spot(lounge, 2, 4, F);
        m.Spot(lounge, 3, 6, F);
        m.Container(lounge, 4, 7);
        m.Stairs(lounge, 0, 7, Stairs.Direction.UP);
        m.Spot(dining, 7, 3, W, E);
        m.Spot(dining, 6, 4, F);
        m.Spot(office, 6, 7, W, S);
        m.Spot(office, 7, 7, W, N);
        m.Container(office, 7, 6);
        m.Register();

        // This floor has no yard and no Start tile. Its DOWN stairs sit on (0,7), the tile of the
        // lounge's UP stairs below.
        m = new MapBuilder("Rich0_1", 1);
        Room bed = m.Room("Bedroom", IN, 0, 3, 4, 7);
        Room dressing = m.Room("Dressing", IN, 6, 3, 7, 7);
        m.Door(5, 5, WE);
        m.Stairs(bed, 0, 7, Stairs.Direction.DOWN);
        m.Spot(bed, 2, 7, W, S);
        m.Spot(bed, 0, 4, W, WE);
        m.Spot(bed, 2, 5, F);
        m.Spot(dressing, 7, 7, W, S);
        m.Spot(dressing, 7, 4, F);
        m.Container(dressing, 6, 6);
        m.Register();
    }
}

// Builds one floor of a house (a Map with its CDD, rooms of floor tiles, walls, the Start tile, doors, spots, containers, stairs):
// a prefab registered under Prefabs/Maps, or live objects under a parent.
public class MapBuilder
{
    public readonly GameObject root;
    public readonly Map map;
    /// <summary>
    /// Maps each tile coordinate to its room. Tile fills it, and Start and DoorObject read it; the
    /// indexer throws KeyNotFoundException for a coordinate no room covers.
    /// </summary>
    readonly Dictionary<(int, int), Room> rooms = new Dictionary<(int, int), Room>();
    /// <summary>
    /// Static, so the sprites are loaded by the first builder and shared by every later map's tiles
    /// and walls.
    /// </summary>
    static Sprite tileSprite, wallSprite;

    public MapBuilder(string prefabName, int floor, GameObject parent = null)
    {
        // Without a parent the floor is built as a prefab for Register; with a parent it is built
        // as a live child.
        root = parent == null ? GameObject.CreatePrefab(prefabName) : Ui.Make(prefabName, parent);
        map = root.AddComponent<Map>();
        map.floor = floor;
        // The CDD child sits at z -1 with a default-size BoxCollider2D and the
        // ClickableDraggableDestination.
        GameObject cdd = Ui.Make("CDD", root, new Vector3(0, 0, -1));
        cdd.AddComponent<BoxCollider2D>();
        cdd.AddComponent<ClickableDraggableDestination>();
        tileSprite = tileSprite ?? Ui.Sprite("Sprites/Maps/floor", 48, 24);
        wallSprite = wallSprite ?? Ui.Sprite("Sprites/Maps/wall", 48, 72);
    }

    /// <summary>
    /// The origin corner of tile (i, j) as i steps of Utils.RIGHT plus j steps of Utils.UP. For
    /// example, (2,3) is 2 RIGHT plus 3 UP.
    /// </summary>
    public static Vector3 Corner(int i, int j)
    {
        return i * Utils.RIGHT + j * Utils.UP;
    }

    // Floor tiles "Floor i,j" (tag Floor, origin corner) with a sprite child "Tile i,j" on the tile centre (click it to walk there).
    public Room Room(string name, Room.Ambient ambient, int i0, int j0, int i1, int j1)
    {
        Room room = Ui.Make(name, root).AddComponent<Room>();
        room.ambient = ambient;
        for (int i = i0; i <= i1; i++)
        {
            for (int j = j0; j <= j1; j++)
            {
                Tile(room, i, j);
            }
        }
        return room;
    }

    public GameObject Tile(Room room, int i, int j)
    {
        GameObject tile = Ui.Make("Floor " + i + "," + j, room.gameObject, Corner(i, j));
        tile.tag = "Floor";
        Ui.Make("Tile " + i + "," + j, tile, BaseGame.TILE_CENTER_OFFSET).AddComponent<SpriteRenderer>().sprite = tileSprite;
        // A later tile at the same coordinate reassigns it to the newer room.
        rooms[(i, j)] = room;
        return tile;
    }

    /// <summary>
    /// Walls are not entered in the coordinate map, so Start and door placement never treat a wall
    /// square as a room.
    /// </summary>
    public GameObject Wall(Room room, int i, int j)
    {
        GameObject wall = Ui.Make("Wall " + i + "," + j, room.gameObject, Corner(i, j));
        wall.AddComponent<SpriteRenderer>().sprite = wallSprite;
        return wall;
    }

    public GameObject Start(int i, int j)
    {
        GameObject start = Ui.Make("Start", rooms[(i, j)].gameObject, Corner(i, j));
        start.tag = "Start";
        return start;
    }

    // SOUTH/NORTH: wall along RIGHT, rooms at j-1 / j+1; WEST/EAST: wall along UP, rooms at i-1 / i+1. Adds the door tile to the upper room.
    public PlaceHolder Door(int i, int j, PlaceHolder.Orientation o)
    {
        PlaceHolder door = DoorObject("Door", i, j, o).AddComponent<PlaceHolder>();
        door.type = PlaceHolder.Type.DOOR;
        door.orientation = o;
        return door;
    }

    // An electronic door put directly in the map (no placeholder), as the museum's; its accessCard is set by HeistGame.
    public ElectronicDoor ElectronicDoor(int i, int j, PlaceHolder.Orientation o)
    {
        // The orientation passed to MakeDoor is folded to NORTH or SOUTH, the two facings with
        // door art. Every such door is HARD and electronic.
        bool north = o == PlaceHolder.Orientation.NORTH || o == PlaceHolder.Orientation.EAST;
        return (ElectronicDoor)HeistContent.MakeDoor(DoorObject("ElectronicDoor", i, j, o),
            north ? PlaceHolder.Orientation.NORTH : PlaceHolder.Orientation.SOUTH, HouseScene.Door.Level.HARD, true);
    }

    GameObject DoorObject(string name, int i, int j, PlaceHolder.Orientation o)
    {
        // Picks the owning room on the far side of the wall: (i, j+1) for a wall along RIGHT,
        // (i+1, j) otherwise. An uncovered door tile is added to that room first. WEST and EAST
        // doors are mirrored by a negative x scale.
        bool alongRight = o == PlaceHolder.Orientation.SOUTH || o == PlaceHolder.Orientation.NORTH;
        Room room = alongRight ? rooms[(i, j + 1)] : rooms[(i + 1, j)];
        if (!rooms.ContainsKey((i, j)))
        {
            Tile(room, i, j);
        }
        GameObject go = Ui.Make(name, room.gameObject, Corner(i, j));
        go.transform.localScale = new Vector3(alongRight ? 1 : -1, 1, 1);
        return go;
    }

    // A FLOOR or WALL placeholder "Spot i,j" with its trigger; ambient defaults to the room's.
    public PlaceHolder Spot(Room room, int i, int j, PlaceHolder.Type type, PlaceHolder.Orientation o = PlaceHolder.Orientation.NONE,
        Room.Ambient? ambient = null)
    {
        GameObject go = Ui.Make("Spot " + i + "," + j, room.gameObject, Corner(i, j));
        // The trigger is put on the spot object itself, at the tile centre.
        HeistContent.Trigger(go, null, BaseGame.TILE_CENTER_OFFSET, 0);
        PlaceHolder ph = go.AddComponent<PlaceHolder>();
        ph.type = type;
        ph.orientation = o;
        ph.ambient = ambient ?? room.ambient;
        return ph;
    }

    // Holder "Furniture i,j" (trigger) > "Container" (closed, click) > "Inside" (isContainer placeholder; SOUTH so no dog is put there).
    public Container Container(Room room, int i, int j)
    {
        GameObject holder = Ui.Make("Furniture " + i + "," + j, room.gameObject, Corner(i, j));
        HeistContent.Trigger(holder, null, BaseGame.TILE_CENTER_OFFSET, 0);
        // The body sits one unit along x from the holder, at the high z depth. Its 1.4 by 1 click
        // box is raised 0.4.
        GameObject go = Ui.Make("Container", holder, new Vector3(1, 0, BaseGame.Z_DEPTH_HIGH));
        Container container = go.AddComponent<Container>();
        container.state = HouseScene.Container.State.CLOSED;
        container.spriteClosed = Ui.Sprite("Sprites/Items/cupboard", 36, 36);
        container.spriteOpen = Ui.Sprite("Sprites/Items/cupboard_open", 36, 36);
        container.openSound = "drawer_open";
        container.closeSound = "drawer_close";
        go.AddComponent<SpriteRenderer>().sprite = container.spriteClosed;
        BoxCollider2D click = go.AddComponent<BoxCollider2D>();
        click.offset = new Vector2(0, 0.4f);
        click.size = new Vector2(1.4f, 1);
        PlaceHolder inside = Ui.Make("Inside", go).AddComponent<PlaceHolder>();
        inside.isContainer = true;
        inside.orientation = PlaceHolder.Orientation.SOUTH;
        inside.ambient = room.ambient;
        return container;
    }

    // "Stairs" / "Elevator" on the tile centre, z -2, trigger = click target and range; child 0 "Exit" where the player arrives.
    public Stairs Stairs(Room room, int i, int j, Stairs.Direction d, bool elevator = false)
    {
        // The object sits on the tile centre. Exit is created before anything else, so it is child
        // 0. The trigger sits on the object itself with no offset.
        Vector3 centre = Corner(i, j) + (Vector3)BaseGame.TILE_CENTER_OFFSET;
        GameObject go = Ui.Make(elevator ? "Elevator" : "Stairs", room.gameObject, new Vector3(centre.x, centre.y, BaseGame.Z_DEPTH_HIGH));
        Ui.Make("Exit", go);
        go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite(elevator ? "Sprites/Items/elevator" : "Sprites/Items/stairs_" + d.ToString().ToLower(), 48, 48);
        HeistContent.Trigger(go, null, Vector2.zero, 0);
        // Elevator is stored in a Stairs variable, so it is a Stairs and takes the same direction.
        Stairs stairs = elevator ? go.AddComponent<Elevator>() : go.AddComponent<Stairs>();
        stairs.direction = d;
        return stairs;
    }

    // A FLOOR placeholder holding a named library item (the museum's final prize).
    public PlaceHolder Predefined(Room room, int i, int j, string itemName)
    {
        PlaceHolder ph = Spot(room, i, j, PlaceHolder.Type.FLOOR);
        ph.predefinedContent = itemName;
        return ph;
    }

    /// <summary>
    /// Needed only for prefab-built floors. The path uses the root's name, which the constructor
    /// set to prefabName.
    /// </summary>
    public GameObject Register()
    {
        Resources.Register("Prefabs/Maps/" + root.name, root);
        return root;
    }
}

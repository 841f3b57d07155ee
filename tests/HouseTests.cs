/*
 * Plays heists as a player would, through World.Run scripts, and checks the dumped screens and the
 * game data. Enter restarts and continues the game begun in the constructor, sets reputation, heat
 * and tools, seeds Random and opens a house, seed after seed until the house has what a test
 * needs. Typed gives the NAME#k form the scripts use to pick one of several like-named objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HouseScene;
using UnityEngine;
using Xunit;

public class HouseTests
{
    public HouseTests()
    {
        World.Fresh();
        World.Run("click SkipTutorial\nclick NewGame");
    }

    static T[] All<T>() where T : Component
    {
        return Engine.AllObjects().Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    // the name a player types for this object: NAME#k, k counting the active objects so named
    static string Typed(Component c)
    {
        // Counts only active objects: if c is the second active Door it gives Door#2, and an
        // inactive c gives #0.
        return c.name + "#" + (Engine.AllObjects().Where(g => g.activeInHierarchy && g.name == c.name).ToList().IndexOf(c.gameObject) + 1);
    }

    static float Heat => Persistence.GameData.heat;

    // as a player restarting the saved game with 1000 reputation, this heat and these tools, then entering the
    // neighbourhood's first house; again with the next seed until wanted holds
    static string Enter(string neighborhood, float heat = 0, System.Func<bool> wanted = null, params Equipment[] tools)
    {
        // Loops with no bound, so a predicate that no seed satisfies never returns; each try
        // restarts and continues before Random is seeded.
        for (int seed = 0; ; seed++)
        {
            World.Restart();
            World.Run("click Continue");
            Random.InitState(seed);
            Persistence.GameData.reputation = 1000;
            Persistence.GameData.heat = heat;
            Persistence.GameData.equipmentList.AddRange(tools.Select(t => t.denomination));
            World.Load("Neighborhood");
            string shown = World.Run("click House " + neighborhood + " 1\nwait 1.5\nshow");
            if (wanted == null || wanted())
            {
                return shown;
            }
        }
    }

    static void OpenDoors()
    {
        foreach (Door door in All<Door>())
        {
            door.AddAlarmSensor(null);
            door.Open();
        }
    }

    // a loot item on the floor or a wall (not in a container)
    static bool OnASpot(Pickable p)
    {
        return p.transform.parent != null && p.transform.parent.name.StartsWith("Spot");
    }

    // such an item one box wide, or two boxes side by side
    static Pickable Loot(bool wide = false)
    {
        // With wide false the expected list is cut to the shape's child count, so one box at zero
        // or a vertical pair at zero and up matches; with wide true only a pair at zero and one to
        // the right does.
        return All<Pickable>().FirstOrDefault(p => OnASpot(p)
            && p.shape.GetComponentsInChildren<Box>().Select(b => b.transform.localPosition)
                .SequenceEqual(wide ? new[] { Vector3.zero, Vector3.right } : new[] { Vector3.zero, Vector3.up }.Take(p.shape.transform.childCount)));
    }

    [Fact]
    public void AHouseOpensFromTheNeighborhoodWithItsDoorsLootAndTheSavedHeat()
    {
        string shown = Enter("POOR", 100);
        Assert.Contains("scene: House", shown);
        Assert.Contains("click: Backpack, Exit, SilentWalk, CDD", shown);
        // Every door level has a nonzero chance in row 0 of DOOR_LEVEL_CHANCE, and a poor house
        // has no safe box and no alarm.
        Assert.All(All<Door>(), d => Assert.True(GameRules.DOOR_LEVEL_CHANCE[0][(int)d.level] > 0));
        Assert.NotEmpty(All<Pickable>());
        Assert.False(All<SafeBox>().Any() || House.Instance.HasAlarm());
        Assert.Equal(GameObject.FindGameObjectWithTag("Start").transform.position + new Vector3(1, 0), Player.Instance.transform.position);
        // Heat starts at the 100 carried in and, 1.5 seconds in, is at most 2 higher.
        Assert.Equal(100, Persistence.GameData.heatAtTheStartOfHeist);
        Assert.InRange(Heat, 100, 102);
    }

    [Fact]
    public void TheFloorWalksDoorsOpenLockedOnesTakeToolsAndContainersShowTheirLoot()
    {
        // Retries seeds until a container in the Hall holds loot, inactive items included.
        Enter("MEDIUM", 0, () => All<Container>().Any(c => c.transform.parent.parent.name == "Hall" && c.GetComponentInChildren<Pickable>(true) != null));
        World.Run("click Tile 3,1\nwait 6");
        Assert.Equal(MapBuilder.Corner(3, 1) + new Vector3(1, 0), Player.Instance.transform.position);

        Door[] doors = new[] { "Hall", "Kitchen", "Study" }.Select(room => All<Door>().First(d => d.topRoom.name == room)).ToArray();
        doors[0].level = Door.Level.NONE;
        doors[0].State = Entrance.eState.CLOSED;
        World.Run("click " + Typed(doors[0]) + "\nwait 4");
        Assert.Equal(Entrance.eState.OPEN, doors[0].State);

        doors[1].level = Door.Level.EASY;
        doors[1].State = Entrance.eState.LOCKED;
        Assert.Contains(Local.Instance.Value("door_locked_dialog"), World.Run("click " + Typed(doors[1]) + "\nwait 8\nshow"));
        // With a crowbar and a level-one lockpick both tools are offered for the easy lock; the
        // pick opens it at once and adds at most 0.2 heat.
        Persistence.GameData.equipmentList.AddRange(new[] { GameRules.Crowbar.denomination, GameRules.LockPick1.denomination });
        Assert.Contains("ButtonCrowbar, ButtonPicklock", World.Run("click DialogBalloon\nclick DialogBalloon\nclick " + Typed(doors[1]) + "\nshow"));
        float heat = Heat;
        World.Run("click ButtonPicklock");
        Assert.Equal(Entrance.eState.OPEN, doors[1].State);
        Assert.InRange(Heat - heat, 0, 0.2f);

        doors[2].level = Door.Level.MEDIUM;
        doors[2].State = Entrance.eState.LOCKED;
        // For the medium lock only the crowbar is offered; its noise adds at least two seconds'
        // worth of crowbar heat, and the door opens once TIME_CROWBAR_DOOR[1] has passed.
        Assert.Contains("ButtonCrowbar\n", World.Run("click " + Typed(doors[2]) + "\nwait 6\nshow"));
        heat = Heat;
        Assert.Contains("NoiseMark", World.Run("click ButtonCrowbar\nwait 2\nshow"));
        Assert.InRange(Heat - heat, 2 * GameRules.NOISE_PER_SEC_CROWBAR, 99);
        World.Run("wait " + GameRules.TIME_CROWBAR_DOOR[1]);
        Assert.Equal(Entrance.eState.OPEN, doors[2].State);

        Container container = All<Container>().First(c => c.transform.parent.parent.name == "Hall");
        Pickable loot = container.GetComponentInChildren<Pickable>(true);
        Assert.DoesNotContain(loot.name, World.Run("show"));
        Assert.Contains(loot.name, World.Run("click " + Typed(container) + "\nwait 12\nshow"));
        Assert.Equal(Container.State.OPEN, container.state);
    }

    [Fact]
    public void SafeBoxesTakeTheirToolsAndAlarmsRingUntilHacked()
    {
        // Retries until the house has an alarm and a safe box below y 20, carrying a blow torch, a
        // level-two safe kit and an alarm kit.
        Enter("RICH", 0, () => House.Instance.HasAlarm() && All<SafeBox>().Any(s => s.transform.position.y < 20), GameRules.BlowTorch, GameRules.SafeBoxKit2, GameRules.AlarmKit);
        OpenDoors();
        SafeBox safe = All<SafeBox>().First(s => s.transform.position.y < 20);
        Assert.Contains("ButtonBlowTorch, ButtonSafeKit", World.Run("click " + Typed(safe) + "\nwait 15\nshow"));
        World.Run("click ButtonSafeKit\nwait " + (GameRules.TIME_OPEN_SAFE_BOX + 0.5f));
        Assert.Equal(Container.State.OPEN, safe.state);
        // Relocking lets the torch be tried on the same box; its heat exceeds its time multiplied
        // by the torch's noise rate.
        safe.state = Container.State.LOCKED;
        float heat = Heat;
        World.Run("click " + Typed(safe) + "\nclick ButtonBlowTorch\nwait " + (GameRules.TIME_BLOW_SAFE_BOX[(int)safe.level] + 0.5f));
        Assert.Equal(Container.State.OPEN, safe.state);
        Assert.True(Heat - heat > GameRules.TIME_BLOW_SAFE_BOX[(int)safe.level] * GameRules.NOISE_PER_SEC_BLOW_TORCH);

        AlarmPanel panel = All<AlarmPanel>()[0];
        Door door = All<Door>()[0];
        // Wiring the door to the panel's alarm makes opening it ring; once hacked, two seconds add
        // only the usual 2 heat.
        door.AddAlarmSensor(panel.alarm);
        door.Open();
        heat = Heat;
        Assert.Contains("AlarmText: ALARM", World.Run("wait 2\nshow"));
        Assert.InRange(Heat - heat, 1.5f + 4 * (GameRules.NOISE_PER_SEC_ALARM / 2), 99);
        Assert.Contains("ButtonHackAlarm", World.Run("click " + Typed(panel) + "\nwait 15\nshow"));
        World.Run("click ButtonHackAlarm\nwait " + (GameRules.TIME_HACK_ALARM + 0.5f));
        heat = Heat;
        Assert.DoesNotContain("ALARM", World.Run("wait 2\nshow"));
        Assert.InRange(Heat - heat, 1.9f, 2.1f);
    }

    [Fact]
    public void TheDogBarksAtThePlayerUnlessHeWalksSilently()
    {
        Enter("POOR", 0, () => All<Dog>().Any());
        OpenDoors();
        Dog dog = All<Dog>()[0];
        // The spot's name is split on spaces and its second word is clicked as the tile, the dog's
        // own tile.
        string[] spot = dog.transform.parent.name.Split(' ');
        float heat = Heat;
        World.Run("click SilentWalk\nclick Tile " + spot[1] + "\nwait 60");
        Assert.Equal(dog.transform.parent.position + new Vector3(1, 0), Player.Instance.transform.position);
        // Sixty seconds of silent walking add only the passive 60 heat, so the dog never barked.
        Assert.InRange(Heat - heat, 59.5f, 60.5f);
        heat = Heat;
        // A second click on SilentWalk ends silent walking, and the next two seconds bring a bark.
        Assert.Contains("NoiseMark", World.Run("click SilentWalk\nwait 2\nshow"));
        Assert.True(Heat - heat >= 2 + GameRules.NOISE_DOG_BARK);
    }

    [Fact]
    public void PickedItemsGoIntoFreeBoxesOrTheTrashBin()
    {
        Enter("POOR", 0, () => Loot(true) != null && Loot() != null && All<Pickable>().Count(OnASpot) > 2);
        OpenDoors();
        Pickable wide = Loot(true), small = Loot();
        // The small item gets an alarm sensor and cannot be thrown away, which the trash bin step
        // relies on.
        small.AddAlarmSensor(new GameObject("Alarm system").AddComponent<Alarm>());
        small.disposable = false;

        World.Run("click " + Typed(wide) + "\nwait 15");
        Assert.Contains("DialogText: " + Local.Instance.Value("backpack_help"), World.Run("click " + Typed(wide) + "\nshow"));
        Assert.Empty(Backpack.Instance.items);
        // On Box 3,2 the wide item does not fit, stays unsnapped and turns red; on Box 1,2 it
        // fills 1,2 and its right neighbour 2,2.
        Assert.Contains("free: Box 1,1, Box 2,1", World.Run("drag " + Typed(wide) + " Box 3,2\nshow"));
        Assert.False(wide.snapped);
        Assert.Equal(Color.red, wide.GetComponent<SpriteRenderer>().color);
        World.Run("drag " + Typed(wide) + " Box 1,2");
        Assert.True(wide.snapped);
        Assert.Contains("free: Box 1,1, Box 2,1, Box 3,1, Box 3,2 | taken: Box 1,2, Box 2,2", World.Run("click OK\nclick Backpack\nwait 1\nshow"));
        Assert.Contains("| taken: Box 1,2, Box 2,2", World.Run("drag " + Typed(wide) + " Exit\nshow"));
        Assert.True(wide.snapped);

        World.Run("click OK\nclick " + Typed(small) + "\nwait 15\ndrag " + Typed(small) + " Box 2,2");
        Assert.False(small.snapped);
        // The alarm rings once the small item is dragged to the trash bin, and, not being
        // disposable, the item stays in the list.
        Assert.Contains("AlarmText: ALARM", World.Run("drag " + Typed(small) + " TrashBin\nshow"));
        Assert.Contains(small, Backpack.Instance.items);
        // Trashing the wide item frees its boxes, so the small one snaps into 3,2 and is left as
        // the only item.
        World.Run("drag " + Typed(wide) + " TrashBin\ndrag " + Typed(small) + " Box 3,2");
        Assert.True(small.snapped);
        Assert.Equal(new[] { small }, Backpack.Instance.items);
        Assert.Equal(Persistence.State.BACKPACK, Persistence.GameData.gameState);
        World.Run("click OK");
        Assert.Equal(Persistence.State.HEIST, Persistence.GameData.gameState);

        Pickable flat = All<Pickable>().First(OnASpot);
        // An empty object as shape has no boxes, so the item snaps at once and the game never
        // leaves the HEIST state.
        flat.shape = new GameObject("Flat");
        World.Run("click " + Typed(flat) + "\nwait 15\ndrag " + Typed(flat) + " Box 1,1");
        Assert.True(flat.snapped);
        Assert.Equal(Persistence.State.HEIST, Persistence.GameData.gameState);
    }

    [Fact]
    public void WalkingFromYardToGardenKeepsOneCricketsLoopAndAPlaceOffTheMapsKeepsTheMap()
    {
        Enter("POOR");
        OpenDoors();
        // With Living made exterior the walk stays outdoors, and the crickets sound appears only
        // once in the dump.
        All<Room>().First(r => r.name == "Living").ambient = Room.Ambient.EXTERIOR;
        string shown = World.Run("click Tile 1,4\nwait 8\nshow");
        Assert.Equal("Living", House.Instance.currentMap.currentRoom.name);
        Assert.Single(Regex.Matches(shown, "crickets"));

        Map map = House.Instance.currentMap;
        Player.Instance.transform.position = new Vector3(-100, -100, Player.Instance.transform.position.z);
        House.Instance.UpdateCurrentRoom();
        Assert.Same(map, House.Instance.currentMap);
    }

    [Fact]
    public void LeavingShowsTheResumeAndTheNextNightPaysIt()
    {
        Enter("POOR", 0, () => Loot() != null);
        OpenDoors();
        Pickable item = Loot();
        World.Run("click " + Typed(item) + "\nwait 15\ndrag " + Typed(item) + " Box 1,2\nwait 3\nclick Exit");
        Assert.Contains("Yes, No", World.Run("show"));
        float heat = Heat;
        string resume = World.Run("click Yes\nwait 12\nshow");
        // Reputation is value times REPUTATION_PER_COIN, rounded up; the resume shows ceil(100 ×
        // ceil(heat) / MAX_HEAT) percent and the meter rounds 100 × heat / MAX_HEAT, so with a
        // maximum of 100 a heat of 12.3 shows +13% and 12%.
        int reputation = Mathf.CeilToInt(item.realValue * GameRules.REPUTATION_PER_COIN);
        Assert.Contains("TotalValue: + " + item.realValue + "\nReputationLabel: Reputation:\nReputationValue: + " + reputation + "\nHeatLabel: Heat:\nHeatValue: + "
            + Mathf.CeilToInt(100f * Mathf.CeilToInt(heat) / GameRules.MAX_HEAT) + "%\nimages: ResumeBackpack\nContinueText: " + Local.Instance.Value("continue") + "\nValue: + " + item.realValue + "\n", resume);
        Assert.Contains("scene: Neighborhood\nHeatMeter: " + Mathf.RoundToInt(100 * heat / GameRules.MAX_HEAT) + "%\nMoney: " + item.realValue + "\nReputation: " + (1000 + reputation).ToString("n0") + "\nNight: " + Local.Instance.Value("night") + " 2", World.Run("click Continue\nshow"));
    }

    [Fact]
    public void AtMaximumHeatTheSirenPlaysAndTheGameIsOver()
    {
        // About 8 below the maximum after two seconds, one more heat is survived while ten reaches
        // it, playing the siren, deleting the save and leading to GameOver.
        Enter("POOR", GameRules.MAX_HEAT - 10);
        float heat = Heat;
        World.Run("wait 2");
        Assert.InRange(Heat - heat, 1.9f, 2.1f);
        Assert.False(Hud.Instance.ApplyTimeDamage(1));
        Assert.True(Hud.Instance.ApplyTimeDamage(10));
        Assert.Contains("police_siren", World.Run("show"));
        Assert.False(Persistence.Instance.ExistsSavedGame());
        Assert.Equal("GameOver", World.SceneAfter("wait 3"));
    }

    [Fact]
    public void DeeperRoomsGetTheBetterLootByTheQuota()
    {
        Enter("POOR");
        House.Instance.starred = false;
        Room[] rooms = All<Room>().OrderByDescending(r => r.depth).ToArray();
        // Thirty container spots cycle through the rooms deepest first; after sorting by depth the
        // spot at i gets the value row 0 of ITEMS_VALUE_QUOTA gives at i/30.
        List<PlaceHolder> places = Enumerable.Range(0, 30).Select(i =>
        {
            PlaceHolder ph = new GameObject("Spot").AddComponent<PlaceHolder>();
            ph.isContainer = true;
            ph.ambient = Room.Ambient.INTERIOR;
            ph.room = rooms[i % rooms.Length];
            return ph;
        }).ToList();
        places = HouseBuilder.SortPlaceHoldersByDepth(places);
        HouseBuilder.GenerateLootItemsByQuota(House.Instance, places);
        for (int i = 0; i < places.Count; i++)
        {
            Assert.Equal((Pickable.Value)Utils.GetResultFromDistribution(GameRules.ITEMS_VALUE_QUOTA[0], i / 30f),
                places[i].GetComponentInChildren<Item>(true).value);
            Assert.True(i == 0 || places[i].room.depth >= places[i - 1].room.depth);
        }
    }

    [Fact]
    public void TheBuilderSkipsMissingContentRoomlessSpotsAndHousesWithoutWalls()
    {
        Enter("RICH");
        // A spot naming missing content and a spot with no room pass through content, sorting and
        // safe box generation with the list unchanged.
        PlaceHolder lost = new GameObject("Spot").AddComponent<PlaceHolder>();
        lost.predefinedContent = "no_such_item";
        PlaceHolder[] spots = { lost, new GameObject("Spot").AddComponent<PlaceHolder>() };
        List<PlaceHolder> places = spots.ToList();
        HouseBuilder.PopulatePlaceHoldersWithPredefinedContent(House.Instance, places);
        Assert.Equal(spots, HouseBuilder.SortPlaceHoldersByDepth(places));
        Random.InitState(0);
        HouseBuilder.GenerateSafeBoxes(House.Instance, places);
        Assert.Equal(spots, places);
    }

    [Fact]
    public void TheMissionPrizeAddsItsReputationBonus()
    {
        Enter("MEDIUM");
        Pickable prize = Object.Instantiate(Resources.LoadAll<Item>("Prefabs/Items/Unique")[0]).GetComponent<Pickable>();
        Backpack.Instance.AddItem(prize);
        World.Run("click Exit\nclick Yes");
        // The reward adds the prize's reputation and the bonus at index 1, the MEDIUM
        // neighbourhood entered here, to the starting 1000.
        Assert.Equal(1000 + Mathf.CeilToInt(prize.realValue * GameRules.REPUTATION_PER_COIN) + GameRules.REPUTATION_BONUS_FOR_MISSION_SUCCESSFUL[1],
            Persistence.GameData.reputation);
    }
}

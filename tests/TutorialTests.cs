/*
 * Plays the tutorial heist end to end through World commands: reading the dialog, walking tiles,
 * receiving tools, picking the door lock and the safe, packing the loot, and leaving. Read clicks
 * through the dialog and collects everything shown. Walk clicks a tile, waits, then shows. Owns
 * checks the saved equipment list. The second test checks the grey cat's reminder lines before and
 * after the loot is in the backpack, and that Escape returns to the Menu.
 */
using HouseScene;
using Xunit;

public class TutorialTests
{
    public TutorialTests()
    {
        World.Fresh();
    }

    static string L(string key)
    {
        return Local.Instance.Value(key);
    }

    static string Walk(string tile, float seconds)
    {
        return World.Run("click Tile " + tile + "\nwait " + seconds + "\nshow");
    }

    // clicks the balloon until no line is left; what was shown
    static string Read()
    {
        string shown = "";
        // The limit of 100 rounds stops the loop if the dialog never reports finished. Each round
        // records the text before its two clicks.
        for (int i = 0; i < 100 && !Hud.Instance.IsDialogFinished(); i++)
        {
            shown += World.Run("show\nclick DialogBalloon\nclick DialogBalloon");
        }
        return shown;
    }

    static bool Owns(Equipment tool)
    {
        return Persistence.GameData.equipmentList.Contains(tool.denomination);
    }

    [Fact]
    public void TheTutorialHeistRunsFromNewGameToTheFirstNight()
    {
        // SkipTutorial is never set here, so NewGame opens the Tutorial.
        string start = World.Run("click NewGame\nwait 2\nshow");
        Assert.Contains("scene: Tutorial", start);
        Assert.Contains("DialogText: " + L("intro_message"), start);
        // The backpack button, Exit and SilentWalk are hidden at the start.
        Assert.DoesNotContain("Backpack,", start);
        Assert.DoesNotContain("Exit", start);
        Assert.DoesNotContain("SilentWalk", start);
        Read();
        Assert.Contains(L("intro_dialog_0"), Walk("2,3", 5));
        Read();
        Assert.Contains(L("intro_dialog_1_2"), Walk("4,6", 5));
        Assert.Contains(L("intro_dialog_1_32"), Read());
        // The shows at 0.6, 2.1 and 3.6 seconds each catch one of the three tool messages. The
        // Backpack button appears together with the first one.
        string tools = World.Run("wait 0.6\nshow\nwait 1.5\nshow\nwait 1.5\nshow");
        Assert.Contains("FloatingText: " + L("backpack_obtained") + "\nclick: Backpack,", tools);
        Assert.Contains("FloatingText: " + L("lock_pick_obtained"), tools);
        Assert.Contains("FloatingText: " + L("safe_box_kit_obtained"), tools);
        Assert.True(Owns(GameRules.LockPick1) && Owns(GameRules.SafeBoxKit1));

        string safe = World.Run("click Door\nwait 4\nclick ButtonPicklock\nclick SafeBox\nwait 5\nclick ButtonSafeKit\nwait 6\nshow");
        Assert.Contains("DialogText: " + L("backpack_help"), safe);
        // The package is dropped into the backpack Box at cell 1,1 and must snap into place.
        World.Run("drag package Box 1,1");
        Pickable item = Backpack.Instance.items.Find(p => p.name == "package");
        Assert.True(item != null && item.snapped);

        Read();
        Assert.Contains(L("intro_dialog_2_1"), Walk("4,6", 8));
        Assert.Contains(L("intro_dialog_2_25"), Read());
        // After the talk at 4,6 the package has left the backpack and both tutorial tools are
        // taken back.
        Assert.DoesNotContain(item, Backpack.Instance.items);
        Assert.False(Owns(GameRules.LockPick1) || Owns(GameRules.SafeBoxKit1));
        Assert.Contains("Exit, SilentWalk", World.Run("show"));
        Walk("4,1", 9);
        string yard = Read();
        Assert.Contains(L("intro_dialog_leaving"), yard);
        Assert.Contains(L("silent_walking_hint"), yard);

        // Exit leads to the Neighborhood after 2.5 seconds, with night 0 in the POOR neighborhood.
        Assert.Equal("Neighborhood", World.SceneAfter("click Exit\nwait 2.5"));
        Assert.Equal(0, Persistence.GameData.night);
        Assert.Equal(Persistence.Neighborhood.POOR, Persistence.GameData.neighborhood);
    }

    [Fact]
    public void TheGreyCatRepeatsTheAssignmentThenTheLastLine()
    {
        World.Run("click NewGame\nwait 2");
        Read();
        Walk("4,6", 12);
        Read();
        World.Run("wait 4");
        // Stepping away to 3,6 and back to 4,6 makes the cat repeat the assignment.
        Walk("3,6", 2);
        Assert.Contains("DialogText: " + L("intro_dialog_repeat_1"), Walk("4,6", 2));
        Read();

        // The safe's pickable, found with inactive objects included, is put straight into the
        // backpack. This reaches the loot-carried state without opening the safe, and the cat then
        // gives its last line.
        Backpack.Instance.items.Add(House.Instance.GetComponentInChildren<SafeBox>().GetComponentInChildren<Pickable>(true));
        Walk("3,6", 2);
        Walk("4,6", 2);
        Read();
        Walk("3,6", 2);
        Assert.Contains("DialogText: " + L("intro_dialog_repeat_2"), Walk("4,6", 2));
        Assert.Equal("Menu", World.SceneAfter("key Escape"));
    }
}

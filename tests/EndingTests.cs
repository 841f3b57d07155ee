/*
 * Drives the GameOver and Victory scenes through World.Run scripts of clicks, waits, drags and
 * screen dumps, and checks the dumps and the saved data. The last call is a rewarded video
 * followed by a dialog whose outcome is a random roll against a chance. SeedRolling finds a seed
 * whose first roll falls in a band, and Call reseeds with it just before the video and clicks the
 * dialog through to its end.
 */
using System.Linq;
using HouseScene;
using UnityEngine;
using Xunit;

public class EndingTests
{
    public EndingTests()
    {
        World.Fresh();
    }

    static string L(string key)
    {
        return Local.Instance.Value(key);
    }

    /// <summary>
    /// Tries seeds 0 to 999 and returns the first whose first Random.Range(0, 1) lies in (from,
    /// to]; First throws if none does.
    /// </summary>
    static int SeedRolling(float from, float to)
    {
        return Enumerable.Range(0, 1000).First(seed => { Random.InitState(seed); float roll = Random.Range(0f, 1f); return roll > from && roll <= to; });
    }

    // watches the video with the roll of that seed and clicks through Paul's lines
    static string Call(int seed)
    {
        // The seed is set only after this wait, so the draw it fixes is the one made when the
        // video is clicked.
        World.Run("wait 5");
        Random.InitState(seed);
        string said = World.Run("click WatchVideo\nshow\nwait 4\nshow");
        // Each round takes two clicks: the first finishes typing the current line and the second
        // moves on. The loop ends once no active DialogBalloon is left.
        while (Engine.AllObjects().Any(o => o.name == "DialogBalloon" && o.activeInHierarchy))
        {
            said += World.Run("click DialogBalloon\nclick DialogBalloon\nshow");
        }
        return said;
    }

    [Fact]
    public void TheLastCallShowsTheChanceAndItsVideoRingsPaulWhoGetsYouOut()
    {
        World.Run("click SkipTutorial\nclick NewGame");
        // One below the maximum, and heat rises by about one a second inside a house, so the game
        // ends well within the ten-second wait.
        Persistence.GameData.heat = GameRules.MAX_HEAT - 1;
        string screen = World.Run("click House POOR 1\nwait 10\nshow");
        Assert.Contains("scene: GameOver", screen);
        Assert.Contains("Text: " + L("last_call_text").Replace("%chance", "90"), screen);
        Assert.Contains("click: WatchVideo, No", screen);
        // While the video is not ready its button shows the loading text and only No can be
        // clicked.
        Object.FindObjectOfType<RewardedVideo>().isReady = false;
        Assert.Contains("WatchVideoText: " + L("loading") + "\nNoText: " + L("no_button") + "\nclick: No\n", World.Run("show"));
        Object.FindObjectOfType<RewardedVideo>().isReady = true;
        Assert.Contains("WatchVideoText: " + L("watch_video").ToUpper(), World.Run("show"));

        // With a 0.9 chance, (0.27, 0.9] is an ordinary success: as in the theory below, where
        // 0.15 is three tenths of a 0.5 chance, rolls up to three tenths of the chance are big
        // successes and rolls above it fail.
        Random.InitState(SeedRolling(0.27f, 0.9f));
        string call = World.Run("click WatchVideo\nshow\nwait 4\nshow");
        Assert.Contains("[ad] rewarded video", call);
        Assert.Contains("ringing_tone_hang_up", call);
        Assert.Contains("DialogText: " + L("last_call_intro") + "\nimages: DialogPanel, RightHead\nclick: DialogBalloon\n", call);
        Assert.Contains("tic_tac (loop)", call);
        string typed = World.Run("click DialogBalloon\nshow");
        Assert.Contains("DialogText: " + L("last_call_intro") + "\n", typed);
        Assert.DoesNotContain("tic_tac", typed);
        Assert.Contains("DialogText: " + L("last_call_success_1"), World.Run("click DialogBalloon\nshow"));
        // Six more clicks end the dialog and return the player to the neighbourhood.
        Assert.Contains("scene: Neighborhood", World.Run("click DialogBalloon\nclick DialogBalloon\nclick DialogBalloon\nclick DialogBalloon\nclick DialogBalloon\nclick DialogBalloon\nshow"));
        Assert.Equal(0.9f * GameRules.MAX_HEAT, Persistence.GameData.heat);
        Assert.True(Persistence.GameData.lastCallAlreadyMade);
    }

    /// <summary>
    /// Rows give a roll band, the last line key, the heat fraction and the money: with the 0.5
    /// chance that 750 reputation gives, (0.5, 1] fails and keeps full heat, (0.15, 0.5] leaves 0.9
    /// of it, and (0, 0.15] leaves 0.1 and pays 100.
    /// </summary>
    [Theory]
    [InlineData(0.5f, 1f, "fail_3", 1f, 0)]
    [InlineData(0.15f, 0.5f, "success_3", 0.9f, 0)]
    [InlineData(0f, 0.15f, "big_success_5", 0.1f, 100)]
    public void TheLastCallsOutcomeIsTheRollAgainstTheChance(float from, float to, string lastLine, float heat, int money)
    {
        Persistence.GameData.reputation = 750;
        Persistence.GameData.heat = GameRules.MAX_HEAT;
        World.Load("GameOver");
        Assert.Equal(0.5f, Object.FindObjectOfType<GameOverScene>().GetLastCallSuccessChance());
        Assert.Contains("DialogText: " + L("last_call_" + lastLine) + "\n", Call(SeedRolling(from, to)));
        Assert.Equal(heat * GameRules.MAX_HEAT, Persistence.GameData.heat);
        Assert.Equal(money, Persistence.GameData.money);
        // Only a failed call stays on the game over title three seconds later.
        Assert.Contains(heat == 1f ? "Title: " + L("game_over_title") : "scene: Neighborhood", World.Run("wait 3\nshow"));
    }

    [Fact]
    public void GameOverCountsTheGameSavesTheScoreAndOpensTopScoresOnARecord()
    {
        Persistence.SavedGame data = Persistence.GameData;
        (data.night, data.totalHeists, data.totalItemsStolen, data.totalMoneyEarned, data.reputation) = (3, 2, 5, 1234, 300);
        World.Load("GameOver");
        // Declining with No leads, after an interstitial ad, to the stats, where 1234 money shows
        // as 1,234.
        string screen = World.Run("wait 5\nclick No\nwait 9\nshow");
        Assert.Contains("[ad] interstitial", screen);
        Assert.Contains("Title: " + L("game_over_title") + "\nText: " + L("game_over_text") + "\nStats: " + L("game_over_nights") + ": 3\n"
            + L("game_over_heists") + ": 2\n" + L("game_over_items_stolen") + ": 5\n" + L("game_over_total_profit") + ": 1,234\n"
            + L("game_over_reputation") + ": 300\nContinueText: " + L("new_hi_score"), screen);
        Assert.Contains("scene: TopScores", World.Run("click Continue\nshow"));
        Assert.True(Object.FindObjectOfType<ScoreScript>().selectionBox.activeSelf);

        // Five saved scores of 1000 fill the table, so a reputation of 0 cannot enter it, and with
        // the last call already made no video is offered before Continue leads to the menu.
        data.reputation = 1000;
        for (int i = 0; i < 5; i++)
        {
            Persistence.SaveScore();
        }
        (data.reputation, data.lastCallAlreadyMade) = (0, true);
        World.Load("GameOver");
        Assert.Contains("ContinueText: " + L("go_to_menu"), World.Run("wait 9\nshow"));
        Assert.Contains("scene: Menu", World.Run("click Continue\nshow"));
    }

    [Fact]
    public void AVictoryShowsTheStatsAndItsScoreGetsTheRuby()
    {
        // The 900 score saved first puts the 500 victory second, so only the second entry gets the
        // ruby and the selection box.
        Persistence.GameData.reputation = 900;
        Persistence.SaveScore();
        Persistence.GameData.reputation = 500;
        Persistence.GameData.playerStoleTheGrandPrize = true;
        World.Load("Victory");
        string screen = World.Run("wait 9\nshow");
        Assert.Contains("Title: " + L("victory_title") + "\nText: " + L("victory_text") + "\nStats: " + L("game_over_nights"), screen);
        Assert.Contains(L("game_over_reputation") + ": 500\nContinueText: " + L("new_hi_score"), screen);
        Assert.Contains("scene: TopScores", World.Run("click Continue\nshow"));
        ScoreScript[] scores = Engine.AllObjects().Select(o => o.GetComponent<ScoreScript>()).Where(s => s != null).ToArray();
        Assert.Equal(new[] { false, true }, scores.Select(s => s.ruby.activeSelf));
        Assert.Equal(new[] { false, true }, scores.Select(s => s.selectionBox.activeSelf));
    }

    [Fact]
    public void AMuseumHeistTakesTheCardAndTheKeyAndItsPrizeBringsVictory()
    {
        Random.InitState(7);
        World.Run("click SkipTutorial\nclick NewGame");
        Persistence.GameData.reputation = 1500;
        World.Load("Neighborhood");
        World.Run("click House MUSEUM 1\nwait 2\nclick DialogBalloon\nclick DialogBalloon");
        Assert.Contains("DialogText: " + L("access_card_needed_dialog"), World.Run("click ElectronicDoor\nwait 4\nshow"));
        World.Run("click DialogBalloon\nclick DialogBalloon\nclick Container\nwait 6\ndrag access_card(Clone) Box 1,1\nclick ElectronicDoor\nwait 4");
        Assert.Equal(Entrance.eState.OPEN, Object.FindObjectOfType<ElectronicDoor>().State);
        Assert.Contains("DialogText: " + L("elevator_key_needed_dialog"), World.Run("click Stairs\nwait 6\nclick Elevator\nwait 6\nshow"));
        World.Run("click DialogBalloon\nclick Container#2\nwait 6\ndrag elevator_key(Clone) Box 2,1\nclick Elevator\nwait 6");
        Assert.Equal(2, House.Instance.currentMap.floor);
        Assert.Contains("DialogText: " + L("final_prize_adquired"), World.Run("click golden_mask\nwait 5\ndrag golden_mask Box 1,2\nshow"));

        // Exit, confirm, then two Continue screens lead to Victory; the first score is marked as a
        // victory and the saved game is gone.
        string victory = World.Run("click DialogBalloon\nclick DialogBalloon\nclick Exit\nclick Yes\nwait 3\nclick Continue\nwait 2\nclick Continue\nwait 10\nshow");
        Assert.Contains("scene: Victory\nTitle: " + L("victory_title"), victory);
        Assert.Contains("ContinueText: " + L("new_hi_score"), victory);
        Assert.True(Persistence.Instance.TopScores.scores[0].victory);
        Assert.False(Persistence.Instance.ExistsSavedGame());
    }
}

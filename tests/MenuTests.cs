/*
 * Tests for the start menu, driven through World's text commands (show, click, wait, key). Each
 * test reads either the printed text from World.Run or the scene name from World.SceneAfter, and
 * some also check Persistence.GameData. The constructor gives every test its own empty save
 * folder. World.Restart keeps that folder, so the tests can check which saved files and settings
 * survive a program restart.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
    public MenuTests()
    {
        // xUnit builds a new instance for each test, so each test starts with a new temporary save
        // folder and the Menu loaded.
        World.Fresh();
    }

    [Fact]
    public void MenuOffersWhatExistsAndNewGameStartsOver()
    {
        string menu = World.Run("show");
        Assert.Contains("NewGameText: " + Local.Instance.Value("new_game"), menu);
        Assert.Contains("MusicText: " + Local.Instance.Value("music"), menu);
        Assert.DoesNotContain("NOT_FOUND", menu);
        // On an empty save folder there is neither a saved game nor a score, so Continue and
        // TopScores must be absent.
        Assert.DoesNotContain("Continue", menu);
        Assert.DoesNotContain("TopScores", menu);

        // Saving a game and a score, then restarting on the same folder, makes both buttons appear
        // in the listed order.
        Persistence.Instance.Save();
        Persistence.SaveScore();
        World.Restart();
        Assert.Contains("click: NewGame, Continue, TopScores, Credits, Quit", World.Run("show"));
        // Reputation is set to 900 first so the test can show that NewGame resets it to 0. Without
        // SkipTutorial, NewGame leads to the Tutorial scene.
        Persistence.GameData.reputation = 900;
        Assert.Equal("Tutorial", World.SceneAfter("click NewGame"));
        Assert.Equal(0, Persistence.GameData.reputation);

        World.Restart();
        // Quit only sets Engine.QuitRequested; the Menu stays loaded, so the next clicks still
        // work.
        World.Run("click Quit");
        Assert.True(Engine.QuitRequested);
        Assert.Equal("Neighborhood", World.SceneAfter("click SkipTutorial\nclick NewGame"));
    }

    [Fact]
    public void TheMenuHasStartedBeforeTheFirstTypedClick()
    {
        // The menu is already active before the first command: the click reaches it and reports a
        // missing Continue instead of failing silently.
        Assert.Contains("error: no active object named Continue", World.Run("click Continue"));
        // SkipTutorial is saved, so after a restart NewGame goes straight to Neighborhood.
        World.Run("click SkipTutorial");
        World.Restart();
        Assert.Equal("Neighborhood", World.SceneAfter("click NewGame"));
    }

    [Fact]
    public void MenuSettingsOutliveARestartAndMusicFollowsThem()
    {
        Assert.Contains("menu_intro", World.Run("show"));
        // The intro clip plays first; after 1.2 seconds the looping menu clip has taken over.
        Assert.Contains("menu_loop (loop)", World.Run("wait 1.2\nshow"));
        Assert.DoesNotContain("menu_", World.Run("click SkipTutorial\nclick Music\nwait 1.2\nshow"));

        World.Restart();
        string menu = World.Run("wait 1.2\nshow");
        // Both toggles keep their state across a restart, so the menu music stays silent until
        // Music is clicked again.
        Assert.Contains("SkipTutorial [on], Music [off]", menu);
        Assert.DoesNotContain("menu_", menu);
        Assert.Contains("menu_intro", World.Run("click Music\nshow"));

        // Ten loops are started first, and an eleventh request must still return a source playing
        // the requested clip.
        for (int i = 0; i < 10; i++)
        {
            SoundManager.Instance.PlayLoop("loop " + i, 1);
        }
        Assert.Equal("extra", SoundManager.Instance.PlayLoop("extra", 1).clip.name);
    }

    [Fact]
    public void CreditsShowTheirTextsOpenTheAddressesAndGoBack()
    {
        string credits = World.Run("click Credits\nshow");
        Assert.Contains("Author: " + Local.Instance.Value("author_credits"), credits);
        Assert.Contains("Thanks: " + Local.Instance.Value("thanks_credits"), credits);
        Assert.Contains("GooglePlayText: " + Local.Instance.Value("comment_and_rate"), credits);
        Assert.Contains("Version: v.1.0.5 Test ads", credits);
        Assert.Contains(GameRules.TWITTER_URL, World.Run("click Twitter"));
        Assert.Contains(GameRules.WEBSITE_URL, World.Run("click Website"));
        Assert.Contains(GameRules.GOOGLE_PLAY_URL, World.Run("click GooglePlay"));
        // Both the Back button and the Escape key lead back to the Menu.
        Assert.Contains("scene: Menu", World.Run("click Back\nshow"));
        Assert.Contains("scene: Menu", World.Run("click Credits\nkey Escape\nshow"));
    }

    [Fact]
    public void TopScoresListTheFiveBestWithTheLastHighlighted()
    {
        // Night is reputation / 100 - 1, for example 600 → night 5. Only 600 is flagged as the
        // grand prize, and 400 is saved last.
        foreach (int reputation in new[] { 100, 600, 300, 500, 200, 400 })
        {
            Persistence.GameData.reputation = reputation;
            Persistence.GameData.night = reputation / 100 - 1;
            Persistence.GameData.playerStoleTheGrandPrize = reputation == 600;
            Persistence.SaveScore();
        }
        World.Load("TopScores");
        string board = World.Run("show");
        // Of six scores only the best five are listed, highest first, so 100 is dropped.
        Assert.Equal(new[] { "600", "500", "400", "300", "200" }, Regex.Matches(board, "Reputation: (.*)").Select(m => m.Groups[1].Value.Trim()));
        // The word is singular for one night (reputation 200) and plural otherwise (300 → 2
        // nights).
        Assert.Contains("Nights: 1 " + Local.Instance.Value("night") + "\n", board);
        Assert.Contains("Nights: 2 " + Local.Instance.Value("nights") + "\n", board);
        // The regex takes the Position of each entry followed four lines later by an images line.
        // Only 600 (Ruby, the grand prize) and 400 (Selection, the last saved) have one, at
        // positions 1 and 3.
        Assert.Equal(new[] { "1", "3" }, Regex.Matches(board, "Position: (.)\n(?:.*\n){4}images").Select(m => m.Groups[1].Value));
        Assert.Contains("Reputation: 600\nMoney: 0\nNights: 5 " + Local.Instance.Value("nights") + "\nimages: Ruby\n", board);
        Assert.Contains("Reputation: 400\nMoney: 0\nNights: 3 " + Local.Instance.Value("nights") + "\nimages: Selection\n", board);
        Assert.Contains("scene: Menu", World.Run("click Back\nshow"));
        Assert.Contains("scene: Menu", World.Run("click TopScores\nkey Escape\nshow"));
    }

    [Fact]
    public void AMissingDictionaryKeyShowsNotFound()
    {
        // After loading the dictionary named none, the author key cannot be found and the text
        // NOT_FOUND is shown.
        Local.Instance.LoadLocalizedText("none");
        Assert.Contains("Author: NOT_FOUND", World.Run("click Credits\nshow"));
    }
}

// Stands in for the Unity scene files Menu, Credits and TopScores and the prefab Prefabs/Others/Score.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MenuScenes
{
    /// <summary>
    /// The Score prefab is built once here, at registration, rather than each time a scene loads.
    /// </summary>
    public static void Register()
    {
        SceneManager.RegisterScene("Menu", BuildMenu);
        SceneManager.RegisterScene("Credits", BuildCredits);
        SceneManager.RegisterScene("TopScores", BuildTopScores);
        BuildScorePrefab();
    }

    static void BuildMenu()
    {
        GameObject canvas = Ui.Canvas();
        Menu menu = canvas.AddComponent<Menu>();
        Animator intro = canvas.AddComponent<Animator>();
        // Intro lasts 2 seconds and then stays in Idle. The animator is saved disabled, so the
        // intro does not run until something enables it.
        intro.runtimeAnimatorController = new RuntimeAnimatorController("MenuIntro").AddState("Intro", 2f, "Idle").AddState("Idle");
        intro.enabled = false;
        menu.canvas = canvas;
        menu.newGameButton = Ui.Button(canvas, "NewGame", "", menu.NewGamePressed).gameObject;
        menu.continueButton = Ui.Button(canvas, "Continue", "", menu.ContinuePressed).gameObject;
        menu.topScoresButton = Ui.Button(canvas, "TopScores", "", menu.OnClickTopScores).gameObject;
        // Only the button's child Text is kept, so the credits label can be changed while the
        // button itself calls OnClickCredits.
        menu.creditsText = Ui.Button(canvas, "Credits", "", menu.OnClickCredits).GetComponentInChildren<Text>();
        Ui.Button(canvas, "Quit", null, menu.QuitPressed);
        // Both toggles ignore the new value and call a parameterless handler; SkipTutorial starts
        // off and Music starts on.
        menu.skipTutorialCheckbox = Ui.Toggle(canvas, "SkipTutorial", "", false, on => menu.SkipTutorialChanged()).gameObject;
        menu.musicCheckbox = Ui.Toggle(canvas, "Music", "", true, on => menu.MusicToggle()).gameObject;

        MusicPlayer music = Ui.Make("MusicPlayer").AddComponent<MusicPlayer>();
        music.clipIntro = "menu_intro";
        music.clipLoop = "menu_loop";
        music.volume = 1;
        // The menu music plays on its own, as in the Neighborhood scene; the House scene's music
        // player leaves autoPlay unset.
        music.autoPlay = true;
        menu.musicPlayer = music;

        // The banner object exists only when ads are enabled.
        if (GameRules.ENABLE_ADS)
        {
            Ui.Make("MenuBanner").AddComponent<MenuBanner>();
        }
    }

    static void BuildCredits()
    {
        GameObject canvas = Ui.Canvas();
        Credits credits = canvas.AddComponent<Credits>();
        credits.authorText = Ui.Text(canvas, "Author");
        credits.thanksText = Ui.Text(canvas, "Thanks");
        // As in the menu, the link and back buttons keep only their child Text, so their labels
        // can be set.
        credits.twitterUrl = Ui.Button(canvas, "Twitter", "", credits.OnClickTwitter).GetComponentInChildren<Text>();
        credits.websiteUrl = Ui.Button(canvas, "Website", "", credits.OnClickWebSite).GetComponentInChildren<Text>();
        credits.googlePlayText = Ui.Button(canvas, "GooglePlay", "", credits.OnClickGooglePlay).GetComponentInChildren<Text>();
        credits.buttonText = Ui.Button(canvas, "Back", "", credits.OnClickBack).GetComponentInChildren<Text>();
        credits.versionText = Ui.Text(canvas, "Version");
    }

    static void BuildTopScores()
    {
        GameObject canvas = Ui.Canvas();
        TopScoresScene scene = canvas.AddComponent<TopScoresScene>();
        scene.titleText = Ui.Text(canvas, "Title");
        Ui.Text(scene.titleText.gameObject, "TitleShadow");
        scene.backButtonText = Ui.Button(canvas, "Back", "", scene.OnBackPressed).GetComponentInChildren<Text>();
        // An empty parent for the score rows.
        scene.scoresBoard = Ui.Make("ScoresBoard", canvas).transform;
    }

    static void BuildScorePrefab()
    {
        // Each score row has a position text with a shadow child, then reputation, money and
        // nights texts, and two images: ruby and selection.
        GameObject prefab = Ui.Prefab("Prefabs/Others/Score");
        ScoreScript score = prefab.AddComponent<ScoreScript>();
        score.positionText = Ui.Text(prefab, "Position");
        Ui.Text(score.positionText.gameObject, "PositionShadow");
        score.reputationText = Ui.Text(prefab, "Reputation");
        score.moneyText = Ui.Text(prefab, "Money");
        score.nightsText = Ui.Text(prefab, "Nights");
        score.ruby = Ui.Image(prefab, "Ruby").gameObject;
        score.selectionBox = Ui.Image(prefab, "Selection").gameObject;
    }
}

// Stands in for the Unity scene files GameOver and Victory.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Registers builders for the GameOver and Victory scenes, then calls MuseumMaps.Register for its
/// own registrations. Each builder creates the scene's canvases and children through Ui and wires
/// them, with their click handlers, into the fields of the scene's controller components.
/// </summary>
public static class EndingScenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("GameOver", BuildGameOver);
        SceneManager.RegisterScene("Victory", BuildVictory);
        MuseumMaps.Register();
    }

    static void BuildGameOver()
    {
        GameOverScene scene = Ui.Make("GameOverScene").AddComponent<GameOverScene>();
        GameObject canvas = Ui.Canvas("GameOverCanvas");
        // The controller is stored on the scene component and kept in over, so the fields below
        // fill the same object GameOverScene refers to.
        GameOverCanvasController over = scene.gameOverCanvas = canvas.AddComponent<GameOverCanvasController>();
        over.title = Label(canvas, "Title");
        over.text = Label(canvas, "Text");
        over.stats = Label(canvas, "Stats");
        over.button = Ui.Button(canvas, "Continue", "", over.OnClickContinue).gameObject;
        over.transitionScreen = Ui.Image(canvas, "TransitionScreen").gameObject;

        canvas = Ui.Canvas("LastCallCanvas");
        LastCallCanvasController call = scene.lastCallCanvas = canvas.AddComponent<LastCallCanvasController>();
        call.title = Label(canvas, "Title");
        call.text = Label(canvas, "Text");
        call.questionPanel = Ui.Image(canvas, "Question").gameObject;
        Ui.Text(call.questionPanel, "QuestionText");
        call.watchVideoButton = Ui.Button(call.questionPanel, "WatchVideo", "", call.OnClickCall).gameObject;
        call.watchVideoButton.AddComponent<Image>();
        Ui.Button(call.questionPanel, "No", "", call.OnClickNo);
        call.buttonEnabled = Resources.Load<Sprite>("Sprites/GUI/button_enabled");
        call.buttonDisabled = Resources.Load<Sprite>("Sprites/GUI/button_disabled");
        call.textColorAvailable = Color.white;
        call.textColorUnavailable = Color.grey;
        call.dialogManager = Ui.Dialogs(canvas);
        call.transitionScreen = Ui.Image(canvas, "TransitionScreen").gameObject;

        GameObject video = Ui.Make("RewardedVideo");
        // rewardedVideo is non-public, so it is set by reflection on its exact name. If the field
        // is renamed, GetField returns null and SetValue throws.
        typeof(LastCallCanvasController).GetField("rewardedVideo", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(call, video.AddComponent<RewardedVideo>());
        // The object is deactivated only after its component has been attached and stored in the
        // controller.
        video.SetActive(false);
    }

    static void BuildVictory()
    {
        GameObject canvas = Ui.Canvas();
        VictoryScene victory = canvas.AddComponent<VictoryScene>();
        victory.title = Label(canvas, "Title");
        victory.text = Label(canvas, "Text");
        victory.stats = Label(canvas, "Stats");
        victory.button = Ui.Button(canvas, "Continue", "", victory.GoToMenuPressed).gameObject;
        victory.transitionScreen = Ui.Image(canvas, "TransitionScreen").gameObject;
    }

    /// <summary>
    /// Returns the GameObject of a new Text child, the form the title, text and stats fields take.
    /// </summary>
    static GameObject Label(GameObject canvas, string name)
    {
        return Ui.Text(canvas, name).gameObject;
    }
}

/*
 * Sets up the main menu and handles its buttons and toggles. Start fills the labels with localized
 * text and sets the toggles and buttons from saved data. Only on the first menu of a session does
 * it start analytics and play the intro animation, using Persistence.Instance.gameInitialized as
 * the shared flag. New Game discards any saved game, resets the data and loads either the tutorial
 * or the neighborhood scene, depending on the skip-tutorial toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class Menu : MonoBehaviour
{
    public GameObject continueButton;
    public GameObject newGameButton;
    public GameObject topScoresButton;
    public GameObject skipTutorialCheckbox;
    public GameObject musicCheckbox;
    public GameObject canvas;
    public MusicPlayer musicPlayer;
    public Text creditsText;

    /// <summary>
    /// Setting the toggles' isOn in Start can raise their change handlers. This flag stays false
    /// until Start ends, so those calls skip the click sound.
    /// </summary>
    private bool initializationFinished = false;

    public void Awake()
    {
        //En caso de testear sprites
        bool hide_placeholders = GameRules.HIDE_PLACEHOLDERS;
    }

    // Use this for initialization
    void Start()
    {
        // gameInitialized lives on the persistent instance and is set at the end of Start, so
        // later returns to the menu skip this step and the intro.
        if (!Persistence.Instance.gameInitialized)
        {
            GameAnalytics.Initialize();
        }

        Application.targetFrameRate = Constants.FPS_LIMIT;

        SoundManager.Instance.StopAll();

        newGameButton.GetComponentInChildren<Text>().text = Local.Instance.Value("new_game");
        continueButton.GetComponentInChildren<Text>().text = Local.Instance.Value("continue");
        topScoresButton.GetComponentInChildren<Text>().text = Local.Instance.Value("top_scores");
        skipTutorialCheckbox.GetComponentInChildren<Text>().text = Local.Instance.Value("skip_tutorial");
        musicCheckbox.GetComponentInChildren<Text>().text = Local.Instance.Value("music");
        creditsText.text = Local.Instance.Value("credits");

        skipTutorialCheckbox.GetComponent<Toggle>().isOn = Persistence.Instance.SkipTutorial;
        musicCheckbox.GetComponent<Toggle>().isOn = Persistence.Instance.Music;
        // Continue appears only when a save exists; Top Scores appears only when the score list
        // exists and holds at least one entry.
        continueButton.SetActive(Persistence.Instance.ExistsSavedGame());
        topScoresButton.SetActive((Persistence.Instance.TopScores != null) && (Persistence.Instance.TopScores.scores.Count > 0));

        if (!Persistence.Instance.gameInitialized)
        {
            PlayIntro();
        }

        initializationFinished = true;
        Persistence.Instance.gameInitialized = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ContinuePressed()
    {
        SoundManager.Instance.PlayFx("click");
        Persistence.Instance.Load();
    }

    public void NewGamePressed()
    {
        Debug.Log("New Game");
        SoundManager.Instance.PlayFx("click");

        // The analytics events read the old game's reputation and max neighborhood, so they must
        // come before the save is deleted and before ResetGame.
        if (Persistence.Instance.ExistsSavedGame())
        {
            GameAnalytics.NewDesignEvent("Saved game discarded", Persistence.GameData.reputation);
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, GameRules.NEIGHBORHOOD_NAME[(int)Persistence.GameData.maxNeighborhoodAvailable]);
            Persistence.Instance.DeleteSavedGame();
        }

        Persistence.ResetGame();
        Persistence.Instance.lastScorePosition = -1;

        // The choice is read from the toggle itself; SkipTutorialChanged keeps Persistence in step
        // with it.
        if (skipTutorialCheckbox.GetComponent<Toggle>().isOn)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, GameRules.NEIGHBORHOOD_NAME[(int)Persistence.Neighborhood.POOR]);
            SceneManager.LoadScene("Neighborhood");
        }
        else
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Tutorial", "GreyCatHouse");
            SceneManager.LoadScene("Tutorial");
        }
    }

    public void QuitPressed()
    {
        Application.Quit();
    }

    public void SkipTutorialChanged()
    {
        if (initializationFinished)
        {
            SoundManager.Instance.PlayFx("click");
        }

        Persistence.Instance.SkipTutorial = skipTutorialCheckbox.GetComponent<Toggle>().isOn;
    }

    /// <summary>
    /// Stores the choice, then starts or stops the menu's music player to match.
    /// </summary>
    public void MusicToggle()
    {
        if (initializationFinished)
        {
            SoundManager.Instance.PlayFx("click");
        }
        Persistence.Instance.Music = musicCheckbox.GetComponent<Toggle>().isOn;
        if (musicCheckbox.GetComponent<Toggle>().isOn)
        {
            musicPlayer.Play();
        }
        else
        {
            musicPlayer.StopMusic();
        }
    }

    /// <summary>
    /// Enabling the canvas Animator starts the intro animation; Start calls this only on the first
    /// menu of the session.
    /// </summary>
    public void PlayIntro()
    {
        canvas.GetComponent<Animator>().enabled = true;
    }

    public void OnClickCredits()
    {
        SoundManager.Instance.PlayFx("click");
        SceneManager.LoadScene("Credits");
    }

    public void OnClickTopScores()
    {
        SoundManager.Instance.PlayFx("click");
        SceneManager.LoadScene("TopScores");
    }
}

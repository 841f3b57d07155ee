/*
 * Holds the game in progress as the static GameData record. It writes that record and the top
 * scores to PlayerPrefs as JSON, and two settings as integers. The component is a singleton
 * created on first use and kept across scene loads. Save turns the mission into names first, Load
 * reads GameData back and opens the Neighborhood scene, and ResetGame starts a fresh record
 * holding the first backpack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the game in progress, the top scores and the settings, stored in PlayerPrefs.
/// </summary>
public class Persistence : MonoBehaviour
{
    public enum Neighborhood { POOR, MEDIUM, RICH, MUSEUM, TUTORIAL, GENERIC }

    public enum State { NEIGHBORHOOD, HEIST, PUZZLE, BACKPACK, PAUSED, HEIST_RESUME, SHOP, HIDING }

    /// <summary>
    /// The public fields are the save format; JsonUtility matches them by name, so a renamed field
    /// loses its saved value and falls back to its default.
    /// </summary>
    [Serializable]
    public class SavedGame
    {
        public State gameState;
        public Neighborhood neighborhood;
        public Neighborhood maxNeighborhoodAvailable;
        public int night;
        public int lastMissionNight;
        public int lastInsideJobNight;
        public int money;
        public int totalMoneyEarned;
        public int reputation;
        public float heat;
        public float heatAtTheStartOfHeist;
        public int totalHeists;
        public int totalItemsStolen;
        public List<string> equipmentList = new List<string>();
        /// <summary>
        /// Left out of the JSON; Save copies its house and prize names into missionHouse and
        /// missionPrize.
        /// </summary>
        [NonSerialized]
        public Mission mission;
        public string missionHouse;
        public string missionPrize;
        public List<string> houseVisited = new List<string>();
        public List<string> starredHouses = new List<string>();
        public List<string> starredDiscoveredHouses = new List<string>();
        public bool starredHouse;
        public int lastHouseVisited = -1;
        public int lastNeighborhoodVisited = -1;
        public int bribesBuyed;
        public float speedMultiplier = 1f;
        public bool lastCallAlreadyMade;
        public bool heatTipInHeistShown;
        public bool alarmTipShown;
        public bool museumTipShown;
        public bool comingFromTutorial;
        public bool playerStoleTheGrandPrize;
    }

    private static readonly string SAVED_GAME_KEY = "SavedGame";
    private static readonly string TOP_SCORES_KEY = "TopScores";
    private static readonly string SKIP_TUTORIAL_KEY = "SkipTutorial";
    private static readonly string MUSIC_KEY = "Music";

    private static Persistence _instance;

    public static Persistence Instance
    {
        get
        {
            // The bool test on a Unity object is false for a destroyed object too, so a destroyed
            // singleton is replaced with a new one.
            if (!_instance)
            {
                GameObject container = new GameObject("Persistence (Singleton)");
                _instance = container.AddComponent<Persistence>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Static, so it outlives scene loads; ResetGame and Load swap the whole record rather than
    /// editing it.
    /// </summary>
    public static SavedGame GameData = new SavedGame();

    public bool gameInitialized = false;
    public int lastScorePosition = -1;

    private TopScores topScores;

    public TopScores TopScores
    {
        get
        {
            // Read from PlayerPrefs once and then cached; when nothing is stored, an empty list is
            // used.
            if (topScores == null && PlayerPrefs.HasKey(TOP_SCORES_KEY))
            {
                topScores = JsonUtility.FromJson<TopScores>(PlayerPrefs.GetString(TOP_SCORES_KEY));
            }
            if (topScores == null)
            {
                topScores = new TopScores();
            }
            return topScores;
        }
    }

    public bool SkipTutorial
    {
        // Off until set; stored as 1 or 0.
        get { return PlayerPrefs.GetInt(SKIP_TUTORIAL_KEY, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(SKIP_TUTORIAL_KEY, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool Music
    {
        // Music is on by default, before the key is ever written.
        get { return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    void Awake()
    {
        // A second copy, for example from a scene that has its own, destroys itself so that the
        // instance kept by DontDestroyOnLoad stays.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void ResetGame()
    {
        GameData = new SavedGame();
        GameData.equipmentList.Add(GameRules.Backpack1.denomination);
    }

    /// <summary>
    /// Adds the current game to the top scores and keeps the list.
    /// </summary>
    /// <returns>True when the score entered the list.</returns>
    public static bool SaveScore()
    {
        Score score = new Score(GameData.reputation, GameData.money, GameData.night, GameData.playerStoleTheGrandPrize);
        // A negative position means the score did not enter the list; the whole list is written
        // back either way.
        Instance.lastScorePosition = Instance.TopScores.AddScore(score);
        PlayerPrefs.SetString(TOP_SCORES_KEY, JsonUtility.ToJson(Instance.TopScores));
        PlayerPrefs.Save();
        return Instance.lastScorePosition >= 0;
    }

    public bool ExistsSavedGame()
    {
        return PlayerPrefs.HasKey(SAVED_GAME_KEY);
    }

    public void DeleteSavedGame()
    {
        PlayerPrefs.DeleteKey(SAVED_GAME_KEY);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves the game; the mission is kept as the names of its house and prize, from which the
    /// neighborhood rebuilds it at the start of the night.
    /// </summary>
    public void Save()
    {
        // The mission is written only when both its house and prize exist; otherwise both names
        // are cleared so that no stale mission is rebuilt.
        bool withMission = GameData.mission != null && GameData.mission.house != null && GameData.mission.prize != null;
        GameData.missionHouse = withMission ? GameData.mission.house.name : null;
        GameData.missionPrize = withMission ? GameData.mission.prize.name : null;
        PlayerPrefs.SetString(SAVED_GAME_KEY, JsonUtility.ToJson(GameData));
        PlayerPrefs.Save();
    }

    public void Load()
    {
        if (!ExistsSavedGame())
        {
            return;
        }
        // Replaces GameData as a whole; the Neighborhood scene's Start then rebuilds the mission
        // from the saved names.
        GameData = JsonUtility.FromJson<SavedGame>(PlayerPrefs.GetString(SAVED_GAME_KEY));
        SceneManager.LoadScene("Neighborhood");
    }
}

/*
 * Holds the game's balance tables and equipment catalogue as static members, plus a few inspector
 * toggles stored in a ScriptableObject asset and read through Instance by static properties. The
 * shop reads ENABLE_ADS to gate the inside job and lists the Equipment instances directly. The
 * rewarded video reduces heat using HEAT_REDUCED_INSIDE_JOB and MAX_HEAT. Fields without readonly
 * can be reassigned at runtime by any code.
 */
using HouseScene;
using NeighborhoodScene;
using UnityEngine;

/// <summary>
/// The menu entry creates the asset whose serialized values back the static properties below; each
/// read goes through Instance.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/GameRules")]
public class GameRules : SingletonScriptableObject<GameRules>
{
    [SerializeField]
    private bool m_enableAds;

    [SerializeField]
    private bool m_showTestAds;

    [SerializeField]
    private bool m_godMode;

    /// <summary>
    /// The initializer is only a default; a value saved in the asset takes its place.
    /// </summary>
    [SerializeField]
    private string m_version = "v.1.0.5";

    #region SINGLETON_FIELDS

    public static string VERSION {
        get { return Instance.m_version; }
    }

    public static bool ENABLE_ADS {
        get { return Instance.m_enableAds; }
    }

    public static bool SHOW_TEST_ADS {
        get { return Instance.m_showTestAds; }
    }

    public static bool GOD_MODE {
        get { return Instance.m_godMode; }
    }

    #endregion

    public static readonly bool HIDE_PLACEHOLDERS = true;

    public static readonly string FORCE_LANGUAGE = null;

    public static readonly string TWITTER_URL = "https://twitter.com/studio_dev_example";
    public static readonly string TWITTER_LABEL = "@studio_dev_example";
    public static readonly string WEBSITE_URL = "http://www.studio.example/tiny-klepto";
    public static readonly string WEBSITE_LABEL = "studio.example";
    public static readonly string GOOGLE_PLAY_URL = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";

    public static readonly int AMOUNT_NEIGHBORHOODS = 4;
    /// <summary>
    /// Five entries, one more than AMOUNT_NEIGHBORHOODS and as many as NEIGHBORHOOD_NAME.
    /// </summary>
    public static readonly float[] LOOT_ITEMS_RATE = new float[] { 0.85f, 0.85f, 0.85f, 1.0f, 0.95f };

    public static int DAYS_TO_WIN = 21;

    public static readonly float CHANCE_STARRED_HOUSE_IN_NEIGHBORHOOD = 0.6f;

    public static readonly int[] ITEMS_VALUE = new int[] { 1, 10, 20, 40, 80, 150, 300, 0, 0 };
    public static readonly float VALUE_MULTIPLIER = 0.7f;
    public static readonly float VALUE_SAFEBOX_MULTIPLIER = 2.5f;
    /// <summary>
    /// Each row sums to 1.0 across its four columns, e.g. 0.1 + 0.5 + 0.25 + 0.15.
    /// </summary>
    public static readonly float[][] DOOR_LEVEL_CHANCE = new float[][] { new float[] { 0.6f, 0.4f, 0.0f, 0.0f }, new float[] { 0.35f, 0.45f, 0.2f, 0.0f }, new float[] { 0.1f, 0.5f, 0.25f, 0.15f }, new float[] { 0.05f, 0.3f, 0.4f, 0.25f }, new float[] { 0.05f, 0.3f, 0.4f, 0.25f } };
    public static readonly float DOOR_LEVEL_INCREASE_PER_DEPTH = 0.15f;
    /// <summary>
    /// Every row sums to 1.0 across seven columns, e.g. 0.2 + 0.44 + 0.25 + 0.1 + 0.01.
    /// </summary>
    public static readonly float[][] ITEMS_VALUE_QUOTA = new float[][] {
        new float[] {0.2f, 0.44f, 0.25f, 0.1f, 0.01f, 0, 0 },
        new float[] {0.08f, 0.16f, 0.35f, 0.3f, 0.10f, 0.01f, 0 },
        new float[] {0.06f, 0.04f, 0.20f, 0.4f, 0.20f, 0.10f, 0 },
        new float[] {0, 0, 0f, 0.3f, 0.40f, 0.30f, 0 },
        new float[] {0, 0, 0.10f, 0.2f, 0.40f, 0.30f, 0 }
    };
    /// <summary>
    /// Five rows of three values; the first row and the last two rows are all zero.
    /// </summary>
    public static readonly float[][] SAFE_BOX_CHANCE = new float[][] { new float[] { 0.0f, 0.0f, 0.0f }, new float[] { 0.8f, 0.5f, 0.3f }, new float[] { 0.99f, 0.65f, 0.5f }, new float[] { 0, 0, 0 }, new float[] { 0, 0, 0 } };
    /// <summary>
    /// Each of the four rows sums to 1.0 over two columns, and SAFE_BOX_ITEM_VALUE has four entries
    /// too.
    /// </summary>
    public static readonly float[][] SAFE_BOX_LEVEL_CHANCE = new float[][] { new float[] { 1.0f, 0.0f }, new float[] { 1.0f, 0.0f }, new float[] { 0.5f, 0.5f }, new float[] { 0.0f, 1.0f } };
    public static readonly Pickable.Value[] SAFE_BOX_ITEM_VALUE = new Pickable.Value[] { Pickable.Value.HIGH, Pickable.Value.VERY_HIGH, Pickable.Value.UNIQUE, Pickable.Value.FINAL_PRIZE };
    public static readonly float EXTRA_DAY_CHANCE = 0.33f;

    public static readonly float REPUTATION_PER_COIN = 0.27f;
    /// <summary>
    /// Four ascending thresholds starting at 0, as many as AMOUNT_NEIGHBORHOODS.
    /// </summary>
    public static readonly int[] REPUTATION_NEEDED_NEIGHBORHOOD = { 0, 200, 750, 1500 };

    public static readonly float[] NEIGHBORHOOD_HEAT_MULTIPLIER = new float[] { 1f, 1.5f, 2f, 2.5f };


    // HIDING
    public static readonly float[] HEAT_REDUCED_HIDING_MEAN = new float[] { 0.2f, 0.4f, 0.6f, 0 };
    public static readonly float HEAT_REDUCED_HIDING_DEVIATION = 0.05f;

    public static readonly int HEAT_PENALTY_FULL_TIME_BAR = 30;
    public static readonly int HEAT_PENALTY_TIME_OUT = 25;
    public static readonly float MAX_HEAT = 360.0f;
    public static readonly int HEAT_WARNING_SECS_LEFT = 60;

    public static readonly float PLAYER_SPEED_SNEAK = 0.4f;
    public static readonly float PLAYER_SPEED_BASE = 1.25f;

    public static readonly int NOISE_DOG_BARK = 5;
    public static readonly float[] DOG_CHANCE = new float[] { 0.95f, 0.90f, 0.80f, 0.75f, 0.00f };

    // CROWBAR
    public static float[] TIME_CROWBAR_DOOR = new float[] { 3, 6, 18 };
    public static int NOISE_PER_SEC_CROWBAR = 5;

    // SAFE_BOX
    public static float TIME_OPEN_SAFE_BOX = 5;

    // BREAKING WINDOW-
    public static int NOISE_BREAKING_WINDOW = 30;

    // TORCH
    public static float[] TIME_BLOW_SAFE_BOX = new float[] { 5, 10, 20 };
    public static int NOISE_PER_SEC_BLOW_TORCH = 5;

    // ALARM
    public static int NOISE_PER_SEC_ALARM = 5;
    public static float TIME_HACK_ALARM = 10;
    public static readonly float[] ALARM_CHANCE = new float[] { 0f, 0f, 0.75f, 0.99f, 0f };
    public static readonly int[] ALARM_SENSORS = new int[] { 1, 2, 3, 4, 0 };


    public static float[] CHANCE_OF_MISSION_PER_DAY = { 0.00f, 0.00f, 0.25f, 0.50f, 0.75f, 1f };
    public static int[] REPUTATION_BONUS_FOR_MISSION_SUCCESSFUL = { 50, 100, 200, 0, 0 };

    private static readonly string SPRITE_PATH = "Sprites/Equipment/";
    public static string[] NEIGHBORHOOD_NAME = new string[] { "RUSTY FIELDS", "COZY HILLS", "SWEET PALMS", "HISTORY MUSEUM", "TUTORIAL" };

    // Equipment

    public static readonly int MAX_ITEMS_AVAILABLE_IN_SHOP = 5;

    public static readonly int BRIBE_PRICE_MULTIPLIER = 2;

    public static readonly float BOOTS1_SPEED_MULTIPLIER = 1.15f;
    public static readonly float BOOTS2_SPEED_MULTIPLIER = 1.25f;

    public static readonly float HEAT_REDUCED_BRIBE = 0.5f;
    public static readonly float HEAT_REDUCED_INSIDE_JOB = 0.2f;

    /// <summary>
    /// The shop lists these shared static instances directly and RemoveItem matches pages by
    /// reference to them, so replacing one at runtime would stop it matching pages already built.
    /// VideoRewardedItem compares denomination with the literal "insideJob" given to InsideJob
    /// below, and InsideJob is the only VIDEO entry, so it is the only one built from the
    /// rewarded-video prefab.
    /// </summary>
    public static Equipment Crowbar = new Equipment(
        1, "crowbar", "crowbar", "crowbar_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.POOR, 25, 0, SPRITE_PATH + "crowbar_big"
    );

    // Look pick lvl 1
    public static Equipment LockPick1 = new Equipment(
        2, "lockPick1", "lock_pick_1", "lock_pick_1_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.POOR, 150, 0, SPRITE_PATH + "lock_pick_big"
    );

    // Look pick lvl 2
    public static Equipment LockPick2 = new Equipment(
        2, "lockPick2", "lock_pick_2", "lock_pick_2_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.MEDIUM, 300, 150, SPRITE_PATH + "lock_pick_big"
    );

    // Look pick lvl 3
    public static Equipment LockPick3 = new Equipment(
        2, "lockPick3", "lock_pick_3", "lock_pick_3_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.RICH, 600, 300, SPRITE_PATH + "lock_pick_big"
    );

    // Safe box kit lvl 1
    public static Equipment SafeBoxKit1 = new Equipment(
        4, "safeBoxKit1", "safe_box_kit_1", "safe_box_kit_1_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.MEDIUM, 400, 150, SPRITE_PATH + "safe_box_kit_big"
    );

    // Safe box kit lvl 2
    public static Equipment SafeBoxKit2 = new Equipment(
        4, "safeBoxKit2", "safe_box_kit_2", "safe_box_kit_2_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.RICH, 800, 300, SPRITE_PATH + "safe_box_kit_big"
    );

    // Blow torch lvl 1
    public static Equipment BlowTorch = new Equipment(
        3, "blowTorch", "blow_torch", "blow_torch_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.MEDIUM, 50, 150, SPRITE_PATH + "blow_torch_big"
    );

    // Alarm kit
    public static Equipment AlarmKit = new Equipment(
         5, "alarmKit", "alarm_kit", "alarm_kit_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.RICH, 400, 300, SPRITE_PATH + "alarm_kit_big"
     );

    // Boots
    public static Equipment Boots1 = new Equipment(
        6, "boots", "boots", "boots_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.MEDIUM, 250, 150, SPRITE_PATH + "ninja_boots_big"
    );

    /// <summary>
    /// ShopScreen treats Boots1 and Boots2 as one upgrade chain, listing Boots1 only while Boots2
    /// is not owned.
    /// </summary>
    public static Equipment Boots2 = new Equipment(
        6, "boots2", "boots2", "boots2_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.RICH, 500, 300, SPRITE_PATH + "ninja_boots2_big"
    );

    // Backpack
    public static Equipment Backpack1 = new Equipment(
        0, "backpack1", "small_backpack", "small_backpack_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.POOR, 0, 0, SPRITE_PATH + "backpack_icon_big"
    );

    /// <summary>
    /// Backpack1, Backpack2 and Backpack3 form one upgrade chain in ShopScreen; a tier drops from
    /// the shop once a higher one is owned.
    /// </summary>
    public static Equipment Backpack2 = new Equipment(
        0, "backpack2", "medium_backpack", "medium_backpack_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.MEDIUM, 250, 150, SPRITE_PATH + "backpack_icon_big"
    );

    public static Equipment Backpack3 = new Equipment(
        0, "backpack3", "large_backpack", "large_backpack_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.RICH, 500, 600, SPRITE_PATH + "backpack_icon_big"
    );

    // Bribe
    public static Equipment Bribe = new Equipment(
        7, "bribe", "bribe", "bribe_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.POOR, 100, 0, SPRITE_PATH + "bribe_big"
    );

    // Whitslte
    public static Equipment Whistle = new Equipment(
        8, "whistle", "whistle", "whistle_description", Equipment.Payment.REGULAR, Persistence.Neighborhood.POOR, 100, 0, SPRITE_PATH + "dummy_pic"
    );

    // Inside job
    public static Equipment InsideJob = new Equipment(
        9, "insideJob", "inside_job", "inside_job_description", Equipment.Payment.VIDEO, Persistence.Neighborhood.POOR, 0, 0, SPRITE_PATH + "inside_job_big"
    );

    // Cylinder speed
    public static readonly float CYLINDER_SPEED_THRESHOLD = 2.25f;

    // Last Call
    public static float LAST_CALL_MIN_CHANCE = 0.1f;
    public static float LAST_CALL_MAX_CHANCE = 0.9f;
    /// <summary>
    /// Equal to the highest REPUTATION_NEEDED_NEIGHBORHOOD entry, 1500.
    /// </summary>
    public static float LAST_CALL_MAX_REPUTATION = 1500;
    public static int LAST_CALL_COMPENSATION_MONEY = 100;
}

// Stands in for the Unity prefabs and scene parts the heist and the tutorial share: HUD, player, camera, backpacks and GUI prefabs.
using System.Linq;
using HouseScene;
using UnityEngine;
using UnityEngine.UI;

public static class HeistParts
{
    /// <summary>
    /// Grid size in boxes (columns, rows) for backpack tiers 1 to 3, indexed by tier - 1: tier 1 is
    /// 3 by 2 and tier 3 is 5 by 4.
    /// </summary>
    static readonly int[][] BACKPACK_GRIDS = { new[] { 3, 2 }, new[] { 4, 3 }, new[] { 5, 4 } };
    static bool registered;

    public static void RegisterPrefabs()
    {
        // A second call returns at once, so calling it again from another scene registration
        // creates no duplicate prefabs.
        if (registered)
        {
            return;
        }
        registered = true;
        GameObject prefab = Ui.Prefab("Prefabs/GUI/FloatingText");
        prefab.AddComponent<Canvas>();
        Ui.Text(prefab, "FloatingText");

        prefab = Ui.Prefab("Prefabs/GUI/NoiseMark");
        prefab.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/GUI/noise_mark");
        prefab.AddComponent<Text>().text = "noise";
        prefab.AddComponent<PlainName>();
        // The noise mark removes itself one second after it starts, through Lifetime below.
        prefab.AddComponent<Lifetime>().seconds = 1;

        Ui.Prefab("Prefabs/Others/ClickableEffect").AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/GUI/clickable_effect");
        prefab = Ui.Prefab("Prefabs/Others/AlarmTrigger");
        prefab.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/Others/alarm_trigger", 48, 24);
        PolygonCollider2D area = prefab.AddComponent<PolygonCollider2D>();
        area.isTrigger = true;
        // A trigger-only diamond, two units wide and one unit high, centred on the object; it
        // matches the 2:1 shape of the 48 by 24 sprite.
        area.points = new[] { new Vector2(-1, 0), new Vector2(0, 0.5f), new Vector2(1, 0), new Vector2(0, -0.5f) };
        prefab.AddComponent<AlarmTrigger>();

        prefab = Ui.Prefab("Prefabs/GUI/ContextButtonPanel");
        prefab.transform.position = new Vector3(0, 0, -8);
        prefab.AddComponent<ContextButtonPanel>();
        prefab.SetActive(false);
        // Each call makes one button prefab named after its component type; for example,
        // ButtonCrowbar is stored under Prefabs/GUI/ButtonCrowbar with the button_crowbar sprite.
        ContextButton<ButtonCrowbar>("crowbar");
        ContextButton<ButtonPicklock>("lock_pick");
        ContextButton<ButtonBlowTorch>("blow_torch");
        ContextButton<ButtonSafeKit>("safe_box_kit");
        ContextButton<ButtonHackAlarm>("alarm_kit");

        prefab = Ui.Prefab("Prefabs/GUI/ItemBalloon");
        prefab.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/GUI/item_balloon", 36, 36);
        prefab.AddComponent<ItemBalloon>();
        prefab = Ui.Prefab("Prefabs/GUI/ResumeItem");
        prefab.AddComponent<Image>();
        // Only one transition is added, from Shown to FadedOut under FadeOut, so a faded item has
        // no way back to Shown.
        prefab.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("ResumeItem")
            .AddState("Shown").AddState("FadedOut").AddTransition("Shown", "FadedOut", "FadeOut");
        prefab.AddComponent<ResumeItem>();
        Ui.Text(prefab, "Value");

        // This controller is registered as a resource under its path rather than attached to any
        // prefab here, so it is loaded by that path.
        Resources.Register("Animations/ItemPalpitation", new RuntimeAnimatorController("ItemPalpitation")
            .AddState("Palpitation").AddState("PalpitationFlipped").AddState("Stopped").AddTransition("Any", "Stopped", null, "Stop")
            .AddTransition("Palpitation", "PalpitationFlipped", null, "Flipped").AddTransition("PalpitationFlipped", "Palpitation", null, "Flipped", false));

        // One controller instance serves all three tiers. BackpackGoingUp falls back to Up after
        // 0.5 seconds. ShowBackpack starts the descent from Up or from partway up, and
        // HideBackpack sends it back up. The EnableBackpack and DisableBackpack event names match
        // the BackpackView methods added to each backpack, which switch item colliders on and off.
        RuntimeAnimatorController animator = new RuntimeAnimatorController("Backpack")
            .AddState("Up").AddState("BackpackGoingDown").AddState("BackpackGoingUp", 0.5f, "Up")
            .AddTransition("Up", "BackpackGoingDown", "ShowBackpack").AddTransition("BackpackGoingUp", "BackpackGoingDown", "ShowBackpack")
            .AddTransition("BackpackGoingDown", "BackpackGoingUp", "HideBackpack")
            .AddEvent("BackpackGoingDown", "EnableBackpack", at: 0.5f).AddEvent("BackpackGoingUp", "DisableBackpack");
        // Each sprite's pivot is set to its centre, so every box sits centred on its grid position
        // below. The two sprites are shared by all tiers and boxes.
        Sprite empty = Centered("Sprites/GUI/backpack_box_empty", 24, 24), occupied = Centered("Sprites/GUI/backpack_box_occupied", 24, 24);
        for (int tier = 1; tier <= 3; tier++)
        {
            int columns = BACKPACK_GRIDS[tier - 1][0], rows = BACKPACK_GRIDS[tier - 1][1];
            prefab = Ui.Prefab("Prefabs/Backpacks/Backpack" + tier);
            // The frame sprite is one box wider and taller than the grid: tier 2 (4 by 3) gives 24
            // × 5 by 24 × 4, which is 120 by 96 pixels.
            prefab.AddComponent<SpriteRenderer>().sprite = Centered("Sprites/GUI/backpack" + tier, 24 * (columns + 1), 24 * (rows + 1));
            BoxCollider2D collider = prefab.AddComponent<BoxCollider2D>();
            // The collider is two units wider and taller than the grid (6 by 5 for tier 2) and is
            // saved disabled in the prefab.
            collider.size = new Vector2(columns + 2, rows + 2);
            collider.enabled = false;
            prefab.AddComponent<Animator>().runtimeAnimatorController = animator;
            Backpack backpack = prefab.AddComponent<Backpack>();
            backpack.emptyBox = empty;
            backpack.occupiedBox = occupied;
            for (int r = 1; r <= rows; r++)
            {
                for (int c = 1; c <= columns; c++)
                {
                    // Boxes are centred on the prefab's origin, one unit apart, with row 1 on top.
                    // For tier 2, box 1,1 sits at (1 - 2.5, 2 - 1) = (-1.5, 1) and box 4,3 at
                    // (1.5, -1). The name puts the column first.
                    GameObject box = Ui.Make("Box " + c + "," + r, prefab, new Vector3(c - (columns + 1) / 2f, (rows + 1) / 2f - r));
                    box.AddComponent<SpriteRenderer>().sprite = empty;
                    box.AddComponent<Box>();
                }
            }
            // columns / 2 is the grid's half-width, so the bin sits two units past its right edge:
            // x = 4 / 2 + 2 = 4 for tier 2. It is saved inactive.
            backpack.trashBin = Ui.Make("TrashBin", prefab, new Vector3(columns / 2f + 2, 0));
            backpack.trashBin.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/GUI/trash_bin", 36, 36);
            backpack.trashBin.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            backpack.trashBin.SetActive(false);
            // BackpackView rewrites this Contents text every frame.
            Ui.Text(prefab, "Contents");
            prefab.AddComponent<BackpackView>();
        }
    }

    public static Hud BuildHud(bool heist)
    {
        // This starts from the shared night HUD (heat meter and dialogs) and adds the in-house
        // controls to the same canvas.
        Hud hud = NeighborhoodScenes.BuildHud();
        GameObject canvas = hud.gameObject;
        // The four buttons live under InGameHUD, which is saved inactive, so none of them shows
        // until it is switched on; OK is also inactive on its own.
        hud.inGameHUD = Ui.Make("InGameHUD", canvas);
        hud.buttonBackpack = Ui.Button(hud.inGameHUD, "Backpack", null, hud.ButtonBackpackPressed).gameObject;
        hud.buttonOk = Ui.Button(hud.inGameHUD, "OK", null, hud.ButtonOkPressed).gameObject;
        hud.buttonOk.SetActive(false);
        hud.buttonExit = Ui.Button(hud.inGameHUD, "Exit", null, hud.ButtonExitPressed).gameObject;
        hud.buttonSilentWalk = Ui.Button(hud.inGameHUD, "SilentWalk", null, hud.ButtonSilentWalkPressed).gameObject;
        hud.inGameHUD.SetActive(false);
        hud.redMargin = Ui.Image(canvas, "RedMargin").gameObject;
        hud.redMargin.SetActive(false);
        hud.alarmMark = Ui.Image(canvas, "AlarmMark").gameObject;
        Ui.Text(hud.alarmMark, "AlarmText", "ALARM");
        hud.alarmMark.SetActive(false);

        hud.exitConfirmation = Ui.Image(canvas, "ExitConfirmation").gameObject;
        // Both answers cast the running game to HeistGame and call through ?., so pressing them
        // while the current game is not a HeistGame does nothing.
        Ui.Button(hud.exitConfirmation, "Yes", null, () => (BaseGame.Instance as HeistGame)?.ExitConfirmed());
        Ui.Button(hud.exitConfirmation, "No", Local.Instance.Value("no_button"), () => (BaseGame.Instance as HeistGame)?.ExitCancelled());
        hud.exitConfirmation.SetActive(false);
        // Only the heist HUD gets the mission resume; with false, missionResume stays unset.
        if (heist)
        {
            hud.missionResume = BuildResume(canvas);
        }
        hud.transitionScreen = Ui.Image(canvas, "TransitionScreen").gameObject;
        return hud;
    }

    public static Player BuildPlayer()
    {
        GameObject go = Ui.Make("Player");
        go.tag = Constants.PLAYER_TAG;
        // The starting sprite is also stored as spriteRightUp below, so the initial look and the
        // right-up pose are one sprite object.
        go.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/Characters/burglar_right_up", 24, 48);
        OrientedSprite oriented = go.AddComponent<OrientedSprite>();
        oriented.spriteUp = Ui.Sprite("Sprites/Characters/burglar_up", 24, 48);
        oriented.spriteRightUp = go.GetComponent<SpriteRenderer>().sprite;
        oriented.spriteRight = Ui.Sprite("Sprites/Characters/burglar_right", 24, 48);
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.25f);
        Player player = go.AddComponent<Player>();
        // The bar is a child of the player, 1.5 units above it at z -5, so it moves with the
        // player; it is saved inactive until shown.
        GameObject bar = Ui.Make("ProgressBar", go, new Vector3(0, 1.5f, -5));
        player.progressBar = bar.AddComponent<ProgressBar>();
        Ui.Make("Fill", bar, new Vector3(-0.5f, 0)).AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/GUI/progress_fill");
        bar.SetActive(false);
        return player;
    }

    public static PlayerCamera BuildCamera()
    {
        GameObject go = Ui.Make("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<Camera>().orthographicSize = Constants.CAMERA_SIZE_DEFAULT;
        PlayerCamera view = go.AddComponent<PlayerCamera>();
        // The camera starts centred on the origin.
        view.MoveToPosition(Vector2.zero);
        return view;
    }

    /// <summary>
    /// Builds the resume panel inactive, with every figure inactive inside it. Jump can be entered
    /// from any state by the jump trigger and returns to Idle after 0.4 seconds.
    /// </summary>
    static HeistResume BuildResume(GameObject canvas)
    {
        GameObject go = Ui.Image(canvas, "Resume").gameObject;
        HeistResume resume = go.AddComponent<HeistResume>();
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("HeistResume")
            .AddState("Idle").AddState("Jump", 0.4f, "Idle").AddTransition("Any", "Jump", "jump");
        resume.night = Ui.Text(go, "Night");
        Ui.Text(resume.night.gameObject, "NightShadow");
        resume.backpack = Ui.Image(go, "ResumeBackpack").gameObject;
        // For icons, the Figure object itself is kept and its child label goes out. For values,
        // the Figure is a Text and that Text is kept. For example, Coin is an Image with
        // TotalLabel, and Total is a Text with TotalValue.
        resume.coin = Figure(go, "Coin", out resume.totalLabel, "TotalLabel");
        resume.total = Figure(go, "Total", out resume.totalValue, "TotalValue").GetComponent<Text>();
        resume.star = Figure(go, "Star", out resume.reputationLabel, "ReputationLabel");
        resume.reputation = Figure(go, "Reputation", out resume.reputationValue, "ReputationValue").GetComponent<Text>();
        resume.thermometer = Figure(go, "Thermometer", out resume.heatLabel, "HeatLabel");
        resume.heat = Figure(go, "Heat", out resume.heatValue, "HeatValue").GetComponent<Text>();
        resume.buttonContinue = Ui.Button(go, "Continue", "", resume.ButtonContinuePressed).gameObject;
        go.SetActive(false);
        return resume;
    }

    // an inactive Text (values) or Image (icons) with a child Text
    static GameObject Figure(GameObject parent, string name, out Text child, string childName)
    {
        // Only Coin, Star and Thermometer become images; any other name, such as Total, becomes a
        // Text, which the callers read back with GetComponent<Text>.
        GameObject go = name == "Coin" || name == "Star" || name == "Thermometer" ? Ui.Image(parent, name).gameObject : Ui.Text(parent, name).gameObject;
        child = Ui.Text(go, childName);
        go.SetActive(false);
        return go;
    }

    static void ContextButton<T>(string icon) where T : Component
    {
        // The prefab path comes from the component's type name: ButtonSafeKit gives
        // Prefabs/GUI/ButtonSafeKit.
        GameObject prefab = Ui.Prefab("Prefabs/GUI/" + typeof(T).Name);
        prefab.AddComponent<SpriteRenderer>().sprite = Ui.Sprite("Sprites/GUI/button_" + icon, 28, 24);
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1);
        prefab.AddComponent<T>();
        // PlainName strips (Clone) from instance names, so an instance shows the plain type name.
        prefab.AddComponent<PlainName>();
    }

    static Sprite Centered(string path, float widthPx, float heightPx)
    {
        Sprite sprite = Ui.Sprite(path, widthPx, heightPx);
        // The pivot is in pixels, so half the width and height puts it at the centre: a 24 by 24
        // sprite gets (12, 12).
        sprite.pivot = new Vector2(widthPx / 2, heightPx / 2);
        return sprite;
    }
}

// Stands in for the name a Unity prefab instance shows: drops "(Clone)" so people can type it.
public class PlainName : MonoBehaviour
{
    void Awake()
    {
        // Every occurrence of "(Clone)" is removed when the instance wakes, so
        // ButtonCrowbar(Clone) becomes ButtonCrowbar.
        name = name.Replace("(Clone)", "");
    }
}

// Stands in for an animation clip that ends by removing its object.
public class Lifetime : MonoBehaviour
{
    public float seconds;

    void Start()
    {
        // Destroys the whole object the given number of seconds after Start; with the default of
        // zero it goes at the earliest.
        Destroy(gameObject, seconds);
    }
}

// Stands in for the backpack's drawing: the boxes and items while it is shown; while hidden (off screen) its items take no clicks.
public class BackpackView : MonoBehaviour
{
    /// <summary>
    /// This answers the backpack animator's EnableBackpack event, raised while the backpack goes
    /// down; DisableBackpack below answers the event raised while it goes up.
    /// </summary>
    void EnableBackpack()
    {
        SetItemColliders(true);
    }

    void DisableBackpack()
    {
        SetItemColliders(false);
    }

    void SetItemColliders(bool on)
    {
        // Passing true includes inactive items; items without a Collider2D are skipped.
        foreach (Pickable item in GetComponentsInChildren<Pickable>(true))
        {
            Collider2D collider = item.GetComponent<Collider2D>();
            if (collider != null)
            {
                collider.enabled = on;
            }
        }
    }

    void Update()
    {
        Backpack backpack = GetComponent<Backpack>();
        // The text is rebuilt every frame and stays blank until the backpack is ready. The result
        // looks like "free: Box 1,1, Box 2,1 | taken: Box 3,1 | items: X (red, not in place)",
        // with the marker only on items not snapped.
        transform.Find("Contents").GetComponent<Text>().text = !backpack.isReady ? ""
            : "free: " + string.Join(", ", backpack.boxes.Where(b => b.Empty).Select(b => b.name))
            + " | taken: " + string.Join(", ", backpack.boxes.Where(b => !b.Empty).Select(b => b.name))
            + " | items: " + string.Join(", ", backpack.items.Select(i => i.name + (i.snapped ? "" : " (red, not in place)")));
    }
}

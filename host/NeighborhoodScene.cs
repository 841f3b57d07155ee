// Stands in for the Unity scene file Neighborhood and the prefabs Prefabs/Shop/ShopItem, Prefabs/Shop/VideoRewardedItem and Prefabs/Others/Starred.
using NeighborhoodScene;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class NeighborhoodScenes
{
    /// <summary>
    /// Ten house spots, local to each neighbourhood area: two rows of five at y 4 and y 0.5, with x
    /// running from -8 to 8 in steps of 4, all at z 1.
    /// </summary>
    static readonly Vector3[] HOUSE_SPOTS = {
        new Vector3(-8, 4, 1), new Vector3(-4, 4, 1), new Vector3(0, 4, 1), new Vector3(4, 4, 1), new Vector3(8, 4, 1),
        new Vector3(-8, 0.5f, 1), new Vector3(-4, 0.5f, 1), new Vector3(0, 0.5f, 1), new Vector3(4, 0.5f, 1), new Vector3(8, 0.5f, 1)
    };
    /// <summary>
    /// Both controllers are built once in Register and reused by every Build, so each load of the
    /// scene shares them.
    /// </summary>
    static RuntimeAnimatorController car, moon;

    public static void Register()
    {
        SceneManager.RegisterScene("Neighborhood", Build);
        // Requests the four head sprites, heads_0 to heads_3, at registration time.
        for (int i = 0; i < 4; i++)
        {
            Ui.Sprite("Sprites/Characters/heads/heads_" + i);
        }
        Ui.Prefab("Prefabs/Others/Starred").AddComponent<SpriteRenderer>().sprite = Art("Sprites/Neighborhood/starred");
        // Drive lasts 8 seconds, then Parked raises Stop. The moon rises for 2 seconds, then
        // cycles Night for 12 seconds and Owl for 2 seconds; PlayWoosh fires on rising and PlayOwl
        // on each Owl.
        car = new RuntimeAnimatorController("Car").AddState("Drive", 8f, "Parked").AddState("Parked").AddEvent("Parked", "Stop");
        moon = new RuntimeAnimatorController("Moon").AddState("Rise", 2f, "Night").AddState("Night", 12f, "Owl").AddState("Owl", 2f, "Night")
            .AddEvent("Rise", "PlayWoosh").AddEvent("Owl", "PlayOwl");

        GameObject prefab = Ui.Prefab("Prefabs/Shop/ShopItem");
        ShopItem item = prefab.AddComponent<ShopItem>();
        // Page has already added page.Select to the Buy button, so a press scrolls to this page
        // before item.OnClick runs.
        Button buy = Page(prefab, item);
        buy.onClick.AddListener(item.OnClick);
        item.unavailableText = Ui.Text(prefab, "Unavailable");
        item.buttonEnabled = Art("Sprites/GUI/button_enabled");
        item.buttonDisabled = Art("Sprites/GUI/button_disabled");
        item.textColorAvailable = Color.white;
        item.textColorUnavailable = Color.grey;

        prefab = Ui.Prefab("Prefabs/Shop/VideoRewardedItem");
        VideoRewardedItem video = prefab.AddComponent<VideoRewardedItem>();
        Page(prefab, video).onClick.AddListener(video.OnClick);
        // Reuses the button sprites just loaded for ShopItem instead of loading them again.
        video.buttonEnabled = item.buttonEnabled;
        video.buttonDisabled = item.buttonDisabled;
        video.textColorAvailable = Color.white;
        video.textColorUnavailable = Color.grey;
    }

    // The HUD canvas the night scenes share: heat meter and dialogs.
    public static Hud BuildHud()
    {
        GameObject canvas = Ui.Canvas();
        Hud hud = canvas.AddComponent<Hud>();
        hud.heatMeter = Ui.Make("HeatMeter", canvas).AddComponent<HeatMeter>();
        hud.heatMeter.gameObject.AddComponent<Animator>();
        hud.heatMeter.fillBar = Ui.Image(hud.heatMeter.gameObject, "HeatBar");
        hud.heatMeter.greenToRedGradient = new Gradient();
        // The heat colour runs from green at 0 to red at 1 and is fully opaque throughout.
        hud.heatMeter.greenToRedGradient.SetKeys(new[] { new GradientColorKey(Color.green, 0), new GradientColorKey(Color.red, 1) },
            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });

        // The HUD is returned without money, reputation or night texts; Build below and
        // HeistParts.BuildHud each add their own parts to it.
        hud.dialogManager = Ui.Dialogs(canvas);
        return hud;
    }

    static void Build()
    {
        GameObject camera = Ui.Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        NeighborhoodCamera view = camera.AddComponent<NeighborhoodCamera>();
        // A centre x of 36 and a width of 96 cover x -12 to 84, exactly the four 24-unit areas
        // placed at x 0, 24, 48 and 72.
        view.outerBounds = new Bounds(new Vector3(36, 0), new Vector3(96, 12));
        view.limitOuterBounds = true;

        Hud hud = BuildHud();
        GameObject canvas = hud.gameObject;
        hud.moneyText = Ui.Text(canvas, "Money");
        hud.reputationText = Ui.Text(canvas, "Reputation");
        hud.nightText = Ui.Text(canvas, "Night");

        NeighborhoodGame game = Ui.Make("NeighborhoodGame").AddComponent<NeighborhoodGame>();
        game.neighborhoods = new Neighborhood[4];
        for (int n = 0; n < game.neighborhoods.Length; n++)
        {
            // Index n is cast to the neighbourhood kind, so slot n holds the area of kind n, named
            // after it.
            Persistence.Neighborhood kind = (Persistence.Neighborhood)n;
            GameObject area = Ui.Make(kind.ToString(), null, new Vector3(24 * n, 0, 0));
            area.AddComponent<BoxCollider2D>().size = new Vector2(24, 12);
            game.neighborhoods[n] = area.AddComponent<Neighborhood>();
            // The museum gets a single house at the first spot, (-8, 4); every other kind gets all
            // ten spots.
            for (int i = 0; i < (kind == Persistence.Neighborhood.MUSEUM ? 1 : HOUSE_SPOTS.Length); i++)
            {
                // Houses are named by kind and 1-based index, for example "House MUSEUM 1".
                House house = Building<House>(area, "House " + kind + " " + (i + 1), HOUSE_SPOTS[i]);
                house.neighborhood = kind;
                house.arrowIcon = Art("Sprites/Neighborhood/arrow");
                house.starIcon = Art("Sprites/Neighborhood/star");
                Ui.Make("Arrow", house.gameObject, new Vector3(0, 2, 0)).AddComponent<SpriteRenderer>().sprite = house.arrowIcon;
            }
        }
        // Hide and Shop exist only in the first area, below the house rows, one to the left and
        // one to the right.
        Building<Hide>(game.neighborhoods[0].gameObject, "Hide", new Vector3(-6, -3, 1));
        Building<Shop>(game.neighborhoods[0].gameObject, "Shop", new Vector3(6, -3, 1));

        GameObject shop = Ui.Make("ShopScreen", canvas);
        game.shopScreen = shop.AddComponent<ShopScreen>();
        game.shopScreen.itemList = Ui.Make("Items", shop);
        game.shopScreen.itemList.AddComponent<HorizontalScrollSnap>();
        game.shopScreen.backButtonText = Ui.Button(shop, "Back", "", game.CloseShop).GetComponentInChildren<Text>();
        // The shop screen and the hiding screen are saved inactive until opened.
        shop.SetActive(false);

        game.hidingScreen = Ui.Image(canvas, "HidingScreen").gameObject.AddComponent<HidingScreen>();
        Ui.Image(game.hidingScreen.gameObject, "NightSky");
        game.hidingScreen.gameObject.SetActive(false);

        Ui.Make("RewardedVideo").AddComponent<RewardedVideo>();
        MusicPlayer music = Ui.Make("MusicPlayer").AddComponent<MusicPlayer>();
        music.clipIntro = "neighborhood_intro";
        music.clipLoop = "neighborhood_loop";
        music.volume = 1;
        music.autoPlay = true;

        GameObject go = Ui.Make("Car", null, new Vector3(-10, -5, 2));
        go.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("SFX/car");
        go.AddComponent<Animator>().runtimeAnimatorController = car;
        go.AddComponent<Car>();
        go = Ui.Make("Moon", null, new Vector3(0, 5, 2));
        go.AddComponent<Animator>().runtimeAnimatorController = moon;
        go.AddComponent<Moon>();
        go = Ui.Make("Bats", null, new Vector3(4, 5, 2));
        go.AddComponent<Animator>();
        RandomAnimationStart bats = go.AddComponent<RandomAnimationStart>();
        bats.minTime = 2;
        bats.maxTime = 8;
        go = Ui.Make("SoundEffects");
        // One inactive child per sound, named after its clip under SFX; SoundEffects is added
        // after they exist.
        foreach (string name in new[] { "dog_bark", "cat", "siren" })
        {
            GameObject sound = Ui.Make(name, go);
            sound.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("SFX/" + name);
            sound.SetActive(false);
        }
        go.AddComponent<SoundEffects>();
    }

    /// <summary>
    /// Each building is a child of its area at the given local position, with a 3 by 3 collider
    /// added before its component.
    /// </summary>
    static T Building<T>(GameObject area, string name, Vector3 at) where T : Component
    {
        GameObject go = Ui.Make(name, area, at);
        go.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Shared by both shop prefabs: it fills the common icon, title, description and Buy button of
    /// the item, and returns the button so each caller can add its own click handler after Select.
    /// </summary>
    static Button Page(GameObject prefab, ShopItemBase item)
    {
        ShopPage page = prefab.AddComponent<ShopPage>();
        item.iconImage = Ui.Image(prefab, "Icon");
        item.itemTitleText = Ui.Text(prefab, "Title");
        item.itemDescriptionText = Ui.Text(prefab, "Description");
        item.button = Ui.Image(prefab, "Buy").gameObject;
        Ui.Text(item.button, "BuyText");
        Button buy = item.button.AddComponent<Button>();
        buy.onClick.AddListener(page.Select);
        return buy;
    }

    static Sprite Art(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}

// Stands in for the scroll snap's view: a pressed page comes on screen first, and its button is named after its tool.
public class ShopPage : MonoBehaviour
{
    void Start()
    {
        ShopItemBase item = GetComponent<ShopItemBase>();
        // The Buy button is renamed on Start after the tool's denomination, giving "Buy " followed
        // by that value.
        item.button.name = "Buy " + item.Item.denomination;
    }

    public void Select()
    {
        // The page's sibling index is used as its screen number in the enclosing scroll snap.
        GetComponentInParent<HorizontalScrollSnap>().GoToScreen(transform.GetSiblingIndex());
    }
}

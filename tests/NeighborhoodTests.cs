/*
 * Tests for the Neighborhood scene: how a night starts and is saved, which houses are open,
 * clicking houses, dragging the camera over UI, hiding, and the shop. The constructor starts each
 * test with a fresh save folder and seeds Random with 7, so random picks such as the mission house
 * and the heat reduction repeat between runs. NewGame turns on SkipTutorial and then starts a
 * game, so most tests begin directly in the Neighborhood. Assertions combine printed text with
 * direct reads of Persistence.GameData and the HUD.
 */
using System.Collections.Generic;
using System.Linq;
using NeighborhoodScene;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class NeighborhoodTests
{
    public NeighborhoodTests()
    {
        World.Fresh();
        // The fixed seed makes the chosen mission house and the hiding reduction the same on every
        // run.
        Random.InitState(7);
    }

    static string NewGame()
    {
        return World.Run("click SkipTutorial\nclick NewGame\nshow");
    }

    [Fact]
    public void ANightStartsSavedAndOpensWhatTheReputationAllows()
    {
        string night = NewGame();
        Assert.Contains("scene: Neighborhood", night);
        // A new game shows zero money and zero reputation, Night 1, and zero heat.
        Assert.Contains("Money: 0\nReputation: 0\nNight: " + Local.Instance.Value("night") + " 1\n", night);
        Assert.Equal(0, Hud.Instance.heatMeter.Heat);

        // A reputation of 200 and lastMissionNight set to -1 make the reloaded scene choose a new
        // mission house, which must be a MEDIUM one and not the visited POOR one.
        Persistence.GameData.reputation = 200;
        Persistence.GameData.night = 4;
        Persistence.GameData.lastMissionNight = -1;
        Persistence.GameData.heat = 50;
        Persistence.GameData.houseVisited.Add("House POOR 1");
        Persistence.GameData.missionHouse = "House POOR 1";
        World.Load("Neighborhood");
        World.Run("show");
        string mission = Persistence.GameData.missionHouse;
        Assert.StartsWith("House MEDIUM", mission);

        // After a restart, Continue must restore what the scene saved when it loaded: the stored
        // night 4 now shows as Night 5, heat is 50, the visited house can no longer be clicked,
        // and the mission house carries a star.
        World.Restart();
        night = World.Run("click Continue\nshow");
        Assert.Contains("Reputation: 200\nNight: " + Local.Instance.Value("night") + " 5\n", night);
        Assert.Equal(50, Hud.Instance.heatMeter.Heat);
        Assert.Contains("no active object", World.Run("click House POOR 1"));
        Assert.Contains(mission + " [star]", night);

        // A reputation of 200 opens the MEDIUM neighborhood only. Clicking a RICH house keeps the
        // Neighborhood scene and prints a message containing 750.
        Assert.Equal(Persistence.Neighborhood.MEDIUM, Persistence.GameData.maxNeighborhoodAvailable);
        Assert.Equal("Neighborhood", World.SceneAfter("click House RICH 1"));
        Assert.Contains("750", World.Run("show"));
        // Two balloon clicks dismiss the dialog.
        Assert.DoesNotContain("DialogText", World.Run("click DialogBalloon\nclick DialogBalloon\nshow"));
    }

    [Fact]
    public void ClickingAnOpenHouseRecordsItAndOpensTheHouse()
    {
        NewGame();
        // The mouse is pressed, then released and dragged 3 units left while the pointer is
        // flagged as over UI. The camera must not move. The flag is cleared afterwards so later
        // clicks are not blocked.
        Vector2 at = new Vector2(2, -4);
        Input.SetMouse(at, true);
        Engine.Frame();
        EventSystem.PointerOverUI = true;
        Input.SetMouse(at, false);
        Engine.Frame();
        Vector3 camera = Camera.main.transform.position;
        Input.Drag(at, at - new Vector2(3, 0));
        EventSystem.PointerOverUI = false;
        Assert.Equal(camera, Camera.main.transform.position);

        // Clicking an open house loads the House scene and records both the house and its
        // neighborhood.
        Assert.Equal("House", World.SceneAfter("click House POOR 2"));
        Assert.Contains("House POOR 2", Persistence.GameData.houseVisited);
        Assert.Equal(Persistence.Neighborhood.POOR, Persistence.GameData.neighborhood);
    }

    [Fact]
    public void HidingLowersTheHeatAndStartsTheNextNight()
    {
        NewGame();
        Hud.Instance.heatMeter.Heat = 200;
        World.Run("click Hide");
        Assert.True(NeighborhoodGame.Instance.hidingScreen.gameObject.activeSelf);
        // The saved heat must drop by 0.2 × MAX_HEAT, give or take 4 × 0.05 × MAX_HEAT, so by
        // anything from 0 to 0.4 × MAX_HEAT.
        float reduced = 200 - Persistence.GameData.heat;
        Assert.InRange(reduced, GameRules.MAX_HEAT * (0.2f - 4 * 0.05f), GameRules.MAX_HEAT * (0.2f + 4 * 0.05f));
        // After 4 seconds the next night begins, and the HUD heat matches the reduced saved value.
        Assert.Contains("Night: " + Local.Instance.Value("night") + " 2\n", World.Run("wait 4\nshow"));
        Assert.Equal(200 - reduced, Hud.Instance.heatMeter.Heat);
    }

    [Fact]
    public void TheShopSellsToolsTheBribeAndTheInsideJob()
    {
        NewGame();
        // 600 reputation, the RICH neighborhood, night 3 and 300 heat are enough for the shop to
        // offer the inside job.
        Persistence.GameData.money = 3000;
        Persistence.GameData.reputation = 600;
        Persistence.GameData.neighborhood = Persistence.Neighborhood.RICH;
        Persistence.GameData.night = 3;
        Hud.Instance.heatMeter.Heat = 300;
        Assert.Contains("Buy insideJob", World.Run("click Shop\nshow"));

        World.Run("click Buy crowbar\nclick Buy lockPick3\nclick Buy boots");
        // The three prices are 25, 600 and 250, so 3000 drops to 2125. The equipment list keeps
        // purchase order after the starting backpack1.
        Assert.Equal(3000 - 25 - 600 - 250, Persistence.GameData.money);
        Assert.Equal(new[] { "backpack1", "crowbar", "lockPick3", "boots" }, Persistence.GameData.equipmentList);
        Assert.Equal(GameRules.BOOTS1_SPEED_MULTIPLIER, Persistence.GameData.speedMultiplier);
        string shop = World.Run("show");
        // Owning lockPick3 hides the lower lock picks.
        Assert.DoesNotContain("lockPick1", shop);
        Assert.DoesNotContain("lockPick2", shop);

        // The inside job plays a rewarded video, closes the shop and records the current night, 3.
        Assert.Contains("[ad] rewarded video", World.Run("click Buy insideJob"));
        Assert.DoesNotContain("Buy", World.Run("show"));
        Assert.Equal(3, Persistence.GameData.lastInsideJobNight);
        World.Run("wait 5");
        // Five seconds later the heat has dropped by 72, from 300 to 228.
        Assert.Equal(300 - 72, Hud.Instance.heatMeter.Heat);

        World.Run("click Shop\nclick Buy bribe");
        // The bribe takes away 180 more (228 → 48), and after one bribe its price is 200.
        Assert.Equal(300 - 72 - 180, Hud.Instance.heatMeter.Heat);
        Assert.Equal(200, GameRules.Bribe.Price);
        // The inside job is not offered again on the same night.
        Assert.DoesNotContain("insideJob", World.Run("click Shop\nshow"));
        Assert.DoesNotContain("Buy", World.Run("click Back\nshow"));
    }

    [Fact]
    public void ShopItemsAreOwnedLockedTooExpensiveOrHidden()
    {
        NewGame();
        Persistence.GameData.money = 100;
        Persistence.GameData.neighborhood = Persistence.Neighborhood.MEDIUM;
        World.Run("click Shop");
        // Each shop item component is mapped by denomination to its state. With 100 money in
        // MEDIUM, each item falls into a different case, and lockPick3 is not listed at all.
        Dictionary<string, ShopItemBase.ShopItemState> states = Engine.AllObjects().Select(o => o.GetComponent<ShopItemBase>())
            .Where(i => i != null).ToDictionary(i => i.Item.denomination, i => i.State);
        Assert.Equal(ShopItemBase.ShopItemState.OWNED, states["backpack1"]);
        Assert.Equal(ShopItemBase.ShopItemState.AVAILABLE, states["crowbar"]);
        Assert.Equal(ShopItemBase.ShopItemState.NO_MONEY, states["lockPick1"]);
        Assert.Equal(ShopItemBase.ShopItemState.NO_REPUTATION, states["blowTorch"]);
        Assert.False(states.ContainsKey("lockPick3"));

        // The bribe price is 100 with no bribes bought, 200 after one, and 400 after two.
        Assert.Equal(100, GameRules.Bribe.Price);
        Persistence.GameData.bribesBuyed = 2;
        Assert.Equal(400, GameRules.Bribe.Price);
    }
}

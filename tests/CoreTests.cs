/*
 * Checks that a saved game with its mission and the table of best scores survive World.Restart,
 * and that texts follow the system culture. Values are written through Persistence, the world is
 * restarted, and they are read back; a requested scene becomes the active one only after
 * Engine.Frame.
 */
using System.Globalization;
using System.Linq;
using HouseScene;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests
{
    public CoreTests()
    {
        World.Fresh();
    }

    [Fact]
    public void ASavedGameOutlivesARestartUntilItIsDeleted()
    {
        World.Load("Neighborhood");
        Persistence.SavedGame data = Persistence.GameData;
        (data.night, data.money, data.reputation, data.heat) = (6, 1234, 567, 42.5f);
        // The mission is kept by name: after reloading, missionHouse and missionPrize hold the
        // house and prize names checked below.
        data.equipmentList.Add(GameRules.Crowbar.denomination);
        data.mission = new Mission
        {
            house = Resources.FindObjectsOfTypeAll<NeighborhoodScene.House>().First(h => h.name == "House MEDIUM 2"),
            prize = Resources.Load<Pickable>("Prefabs/Items/Unique/jade_statue")
        };
        Persistence.Instance.Save();

        World.Restart();
        Assert.True(Persistence.Instance.ExistsSavedGame());
        Persistence.Instance.Load();
        data = Persistence.GameData;
        Assert.Equal((6, 1234, 567, 42.5f), (data.night, data.money, data.reputation, data.heat));
        Assert.Equal(new[] { GameRules.Crowbar.denomination }, data.equipmentList);
        Assert.Equal(("House MEDIUM 2", "jade_statue"), (data.missionHouse, data.missionPrize));
        // The active scene is checked only after Engine.Frame, since scene loads in this engine
        // happen at the end of a frame.
        Engine.Frame();
        Assert.Equal("Neighborhood", SceneManager.GetActiveScene().name);

        Persistence.Instance.DeleteSavedGame();
        Assert.False(Persistence.Instance.ExistsSavedGame());
        World.Restart();
        Assert.False(Persistence.Instance.ExistsSavedGame());
        // With no saved game left, Load leaves the night count at 0.
        Persistence.Instance.Load();
        Assert.Equal(0, Persistence.GameData.night);
    }

    [Fact]
    public void SaveScoreKeepsTheFiveBestAndTellsWhereTheNewOneWent()
    {
        // Each pair is a reputation and its expected place: 300 is first, 500 goes ahead of it,
        // 100 is third, 400 second, 200 fourth, and 600 first, pushing 100 off the five-place
        // table.
        foreach ((int reputation, int place) in new[] { (300, 0), (500, 0), (100, 2), (400, 1), (200, 3), (600, 0) })
        {
            Persistence.GameData.reputation = reputation;
            Assert.True(Persistence.SaveScore());
            Assert.Equal(place, Persistence.Instance.lastScorePosition);
        }
        // 150 ranks below all five kept scores, so SaveScore refuses it and reports place -1.
        Persistence.GameData.reputation = 150;
        Assert.False(Persistence.SaveScore());
        Assert.Equal(-1, Persistence.Instance.lastScorePosition);

        World.Restart();
        Assert.Equal(new[] { 600, 500, 400, 300, 200 }, Persistence.Instance.TopScores.scores.Select(s => s.reputation));
    }

    [Fact]
    public void LocalSpeaksTheSystemLanguage()
    {
        // Both cultures are saved and restored in finally, so the foreign language does not carry
        // into later tests.
        CultureInfo ui = CultureInfo.CurrentUICulture, culture = CultureInfo.CurrentCulture;
        try
        {
            foreach ((string code, string text) in new[] { ("fr-FR", "Nouvelle partie"), ("es-ES", "Nueva partida") })
            {
                CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo(code);
                // World.Fresh runs after each culture change, so Local answers in the new system
                // language.
                World.Fresh();
                Assert.Equal(text, Local.Instance.Value("new_game"));
            }
        }
        finally
        {
            (CultureInfo.CurrentUICulture, CultureInfo.CurrentCulture) = (ui, culture);
            Engine.Reset();
        }
    }
}

/*
 * Sets up and runs the neighborhood scene through a static Instance. Start sets the state and
 * sends a winner to the Victory scene. It then unlocks neighborhoods by reputation, disables
 * visited houses, rebuilds or rolls the mission, picks starred houses and saves. Clicking a house
 * records the choice and loads the House scene. Hiding lowers heat by a random amount and reloads
 * this scene a night later, and the shop switches its screen and the game state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NeighborhoodScene
{
    /// <summary>
    /// Runs the night in the neighborhood: where to rob, hiding and the shop.
    /// </summary>
    public class NeighborhoodGame : MonoBehaviour
    {
        private static readonly float HIDING_SECS = 4f;

        private static NeighborhoodGame _instance;
        public static NeighborhoodGame Instance { get { return _instance; } }

        /// <summary>
        /// Indexed by Persistence.Neighborhood: POOR, MEDIUM, RICH, MUSEUM.
        /// </summary>
        public Neighborhood[] neighborhoods;
        public ShopScreen shopScreen;
        public HidingScreen hidingScreen;

        void Awake()
        {
            _instance = this;
        }

        void Start()
        {
            Persistence.SavedGame data = Persistence.GameData;
            data.gameState = Persistence.State.NEIGHBORHOOD;

            if (data.playerStoleTheGrandPrize)
            {
                // The save is deleted before leaving, so Load finds nothing to resume once the
                // game is won.
                Persistence.Instance.DeleteSavedGame();
                SceneManager.LoadScene("Victory");
                return;
            }

            // Keeps the last neighborhood whose threshold is met. With thresholds 0, 100, 500 and
            // reputation 120 it ends at MEDIUM; if no threshold is met, the previous value stays.
            for (int i = 0; i < GameRules.AMOUNT_NEIGHBORHOODS; i++)
            {
                if (data.reputation >= GameRules.REPUTATION_NEEDED_NEIGHBORHOOD[i])
                {
                    data.maxNeighborhoodAvailable = (Persistence.Neighborhood)i;
                }
            }

            // Robbed houses leave before anything is chosen among the available ones.
            foreach (Neighborhood neighborhood in neighborhoods)
            {
                foreach (House house in neighborhood.Houses)
                {
                    house.starred = false;
                    // Robbed houses are disabled unless the last chosen neighborhood was the
                    // museum.
                    if (data.houseVisited.Contains(house.name) && data.neighborhood != Persistence.Neighborhood.MUSEUM)
                    {
                        house.MarkHouseAsUnavailable();
                    }
                }
            }

            data.mission = null;
            // A saved mission is rebuilt from its house and prize names while its house is still
            // unrobbed; otherwise a new one may be rolled.
            if (!string.IsNullOrEmpty(data.missionHouse) && !data.houseVisited.Contains(data.missionHouse))
            {
                data.mission = new Mission(data.missionHouse, data.missionPrize);
            }
            else if (Mission.IsMissionAvailable())
            {
                data.mission = new Mission();
                data.mission.Initialize();
            }
            // A mission whose house or prize could not be found is dropped rather than carried
            // into the night.
            if (data.mission != null && (data.mission.house == null || data.mission.prize == null))
            {
                data.mission = null;
            }

            data.starredHouses.Clear();
            data.starredDiscoveredHouses.Clear();
            // Gives each unlocked neighborhood one chance, with
            // CHANCE_STARRED_HOUSE_IN_NEIGHBORHOOD, to star a random available house; a
            // neighborhood with no available house gets null and is skipped.
            for (int i = 0; i <= (int)data.maxNeighborhoodAvailable && i < neighborhoods.Length; i++)
            {
                House house = neighborhoods[i].GetAvailableHouses().GetRandomElement();
                if (house != null && Random.Range(0f, 1f) < GameRules.CHANCE_STARRED_HOUSE_IN_NEIGHBORHOOD)
                {
                    house.starred = true;
                    data.starredHouses.Add(house.name);
                }
            }

            Hud.Instance.UpdateHud();
            Persistence.Instance.Save();
        }

        public void ClickOnHouse(House house)
        {
            // Enum order is the unlock order, so a house beyond the highest unlocked neighborhood
            // only shows the reputation it needs.
            if (house.neighborhood > Persistence.GameData.maxNeighborhoodAvailable)
            {
                string reputation = GameRules.REPUTATION_NEEDED_NEIGHBORHOOD[(int)house.neighborhood].ToString("n0");
                Hud.Instance.ShowDialog(Local.Instance.Value("neighborhood_closed").Replace("%reputation", reputation),
                                        DialogBalloon.BURGLAR_HEAD);
                return;
            }

            Persistence.GameData.neighborhood = house.neighborhood;
            Persistence.GameData.starredHouse = house.starred;
            // Recorded before the heist, so the next Start of this scene disables this house.
            Persistence.GameData.houseVisited.Add(house.name);

            // The prize goes into whatever house is robbed, so the mission only goes along to its own house.
            if (Persistence.GameData.mission != null && Persistence.GameData.mission.house != house)
            {
                Persistence.GameData.mission = null;
            }

            SceneManager.LoadScene("House");
        }

        public void ClickOnHide(Hide hide)
        {
            Persistence.GameData.gameState = Persistence.State.HIDING;
            hidingScreen.gameObject.SetActive(true);
            hidingScreen.PlayNightAnimation(HIDING_SECS);

            float reduction = Utils.RandomNormalDistribution(
                GameRules.HEAT_REDUCED_HIDING_MEAN[(int)Persistence.GameData.neighborhood],
                GameRules.HEAT_REDUCED_HIDING_DEVIATION);
            // The reduction is a fraction of MAX_HEAT drawn around the neighborhood's mean; a
            // negative draw is clamped to zero, so it removes nothing.
            ReduceHeat(GameRules.MAX_HEAT * Mathf.Max(0f, reduction));

            // The night advances and the scene reloads only after HIDING_SECS, when the hiding
            // animation has played; Start then runs again for the new night.
            CoroutineManager.DelayedCall(() =>
            {
                Persistence.GameData.night++;
                SceneManager.LoadScene("Neighborhood");
            }, HIDING_SECS);
        }

        public void GoToShop()
        {
            shopScreen.gameObject.SetActive(true);
            Persistence.GameData.gameState = Persistence.State.SHOP;
            shopScreen.UpdateShop();
        }

        public void CloseShop()
        {
            shopScreen.gameObject.SetActive(false);
            Persistence.GameData.gameState = Persistence.State.NEIGHBORHOOD;
            Hud.Instance.UpdateHud();
        }

        public void ReduceHeat(float amount)
        {
            Hud.Instance.heatMeter.ReduceHeat(amount);
        }

        public void DiscoverStarredHouse(Persistence.Neighborhood neighborhood)
        {
            foreach (House house in neighborhoods[(int)neighborhood].Houses)
            {
                // Each call reveals only the first starred house in that neighborhood that is not
                // yet discovered.
                if (house.starred && !house.starredDiscover)
                {
                    house.DiscoverStar();
                    return;
                }
            }
        }
    }
}

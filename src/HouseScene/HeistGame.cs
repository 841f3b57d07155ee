/*
 * Drives one heist from start to end. It waits for the house maps to load, prepares the museum's
 * special items when needed, places the player and camera, and switches the game state to HEIST.
 * Exiting goes through a confirmation that pauses the game. EvaluateMission then credits money,
 * reputation and stolen-item counts to Persistence.GameData and hands the figures to HeistResume,
 * whose button calls back into CloseMissionResume to advance the night and load the neighborhood.
 * Reaching maximum heat instead deletes the save and loads the game-over scene.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

namespace HouseScene
{
    public class HeistGame : BaseGame
    {
      
        public MusicPlayer musicPlayer;

        public int debugNeighborhood = -1;
        public int debugHouse = -1;

        public override void Initialize()
        {
            // The work runs in a coroutine because map loading spans several frames.
            StartCoroutine(InitializeCoroutine());
        }

        IEnumerator InitializeCoroutine()
        {
            Debug.Log("Maps load initialization coroutine");
            // Maps must finish loading before InitializeMaps and the museum setup run, because the
            // museum setup reads House.Instance.maps.
            yield return StartCoroutine(House.Instance.LoadMapsCorroutine());

            Debug.Log("Maps load coroutine finished");
            House.Instance.InitializeMaps();

            if(Persistence.GameData.neighborhood == Persistence.Neighborhood.MUSEUM)
            {
                // This runs before the state becomes HEIST, so the access card and elevator key
                // are already placed when input starts being accepted.
                InitializeMuseumLevel();
            }

            CreateBackpack();

            Persistence.GameData.gameState = Persistence.State.HEIST;
            Persistence.GameData.totalHeists++;
            // EvaluateMission uses this snapshot to measure only the heat gained during this
            // heist.
            Persistence.GameData.heatAtTheStartOfHeist = Persistence.GameData.heat;

            Player.Instance.MovePlayerToStart();
            // The camera is told which sprite to follow and is moved straight onto the player, so
            // play starts centred on the player.
            Camera.main.GetComponent<PlayerCamera>().starring = 
                                            Player.Instance.GetComponent<SpriteRenderer>();
            Camera.main.GetComponent<PlayerCamera>()
                      .MoveToPosition(Player.Instance.transform.position);

            Hud.Instance.SwitchToHouseHud();
            Hud.Instance.FadeOutTransitionScreen(1);
            musicPlayer.Play();
                        
            if (House.Instance.HasAlarm() && !Persistence.GameData.alarmTipShown)
            {
                // Invoke finds the method by its name string, so renaming ShowAlarmTip or
                // ShowMuseumTip breaks these tips without any compile error.
                Invoke("ShowAlarmTip", .5f);
            }

            if(Persistence.GameData.neighborhood == Persistence.Neighborhood.MUSEUM 
                                            && !Persistence.GameData.museumTipShown)
            {
                Invoke("ShowMuseumTip", .5f);
            }
        }

        public override void ButtonExitPressed()
        {
            SoundManager.Instance.PlayFx("click");
            // PAUSED stops ClickableDraggableDestination from reacting to map input while the
            // confirmation is up. ExitCancelled restores HEIST.
            Persistence.GameData.gameState = Persistence.State.PAUSED;
            Hud.Instance.ShowExitConfirmation(true);
        }

        public void ExitConfirmed()
        {
            SoundManager.Instance.PlayFx("click");
            Hud.Instance.ShowExitConfirmation(false);
            Debug.Log("The heist is over");
            // HEIST_RESUME also blocks map input, since map clicks are only handled in HEIST.
            Persistence.GameData.gameState = Persistence.State.HEIST_RESUME;
            House.Instance.OnExit();

            // EvaluateMission activates the resume panel and starts its animation. The lines after
            // it only set the grand-prize flag and hide the in-game HUD.
            EvaluateMission();

            if (Backpack.Instance.ContainsGrandPrize())
            {
                Persistence.GameData.playerStoleTheGrandPrize = true;
            }

            Hud.Instance.missionResume.gameObject.SetActive(true);
            Hud.Instance.inGameHUD.gameObject.SetActive(false);
        }

        public void ExitCancelled()
        {
            SoundManager.Instance.PlayFx("click");
            Hud.Instance.ShowExitConfirmation(false);
            Persistence.GameData.gameState = Persistence.State.HEIST;
        }

        public void CloseMissionResume()
        {
             // The night advances only here, when the player leaves the resume screen. That is why
             // HeistResume shows night + 1 while it animates.
             Persistence.GameData.night++;
           
             SoundManager.Instance.PlayFx("click");
             SceneManager.LoadScene("Neighborhood");
        }

        public void MaxHeatReached()
        {
            // Pausing stops map input while the game-over sequence plays.
            Persistence.GameData.gameState = Persistence.State.PAUSED;
            SoundManager.Instance.StopAllFx();
            StartCoroutine(TimeOutCoroutine());

            // Send the maximum played level to GA
            GameAnalytics.NewDesignEvent("Game Over - Nights", Persistence.GameData.night);

            // send to GA the maxNeighborhoodAvailable level in which player fixes
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, GameRules.NEIGHBORHOOD_NAME[(int)Persistence.GameData.maxNeighborhoodAvailable]);
        }

        IEnumerator TimeOutCoroutine()
        {
            SoundManager.Instance.PlayFx("police_siren");
            // Game Over, deletes the saved game
            Persistence.Instance.DeleteSavedGame();

            // The saved game is already deleted before this first wait, so leaving during the fade
            // cannot keep it. The GameOver scene loads 2.5 seconds after the coroutine starts.
            yield return new WaitForSeconds(0.5f);
            Hud.Instance.FadeInTransitionScreen(2);

            yield return new WaitForSeconds(2);
            SceneManager.LoadScene("GameOver");
        }

        public void EvaluateMission()
        {
            HeistResume resume = Hud.Instance.missionResume;
            resume.gameObject.SetActive(true);
           
            int money = Backpack.Instance.GetTotalValue();
            // Heat gained is rounded up to whole units even though it is stored as a float. For
            // example, a rise from 10 to 13.2 gives 4.
            float heatGained = Mathf.CeilToInt(Persistence.GameData.heat -
                                            Persistence.GameData.heatAtTheStartOfHeist);
            // Reputation grows with loot value and is rounded up. For example, at a rate of 0.1
            // per coin, 253 coins give 26 before any bonus.
            int reputationEarned = Mathf.CeilToInt(money * GameRules.REPUTATION_PER_COIN);

            if(Backpack.Instance.ContainsPrize()){
                // The bonus is looked up by neighborhood index, so the table needs an entry for
                // every Neighborhood that can reach this code.
                reputationEarned += GameRules.REPUTATION_BONUS_FOR_MISSION_SUCCESSFUL[
                   (int)Persistence.GameData.neighborhood
                ];
            }
              
            Persistence.GameData.money+= money;
            Persistence.GameData.totalMoneyEarned += money;
            Persistence.GameData.reputation += reputationEarned;
            // Every item in the backpack counts, whatever its value.
            Persistence.GameData.totalItemsStolen += Backpack.Instance.items.Count;

            // Send event of reputation earned to Game Analytics
            GameAnalytics.NewDesignEvent("Heist completed", Persistence.GameData.reputation);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Reputation", reputationEarned, "Heist Resume", "HeistResume");
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", money, "Heist Resume", "HeistResume");

            // Ascending order makes the resume show the most valuable item last, and HeistResume
            // holds the last item on screen three times longer.
            Backpack.Instance.SortItemsByValueAsc();
            resume.ShowResume(Backpack.Instance.items.ToArray(), 
                                money,
                                reputationEarned,
                                heatGained);
        }

        public void InitializeMuseumLevel()
        {
            
            House.Instance.style = House.Style.CLASSIC;

            // Place Access card
		    Pickable accessCard =  Instantiate(Resources.Load<Pickable>("Prefabs/Items/Special/access_card"));

            Map map = House.Instance.maps[0];
            // Passing true includes inactive placeholders on the first map. The search on the
            // second map omits it, so only active placeholders qualify there.
            List<PlaceHolder> containers = new List<PlaceHolder>(map.GetComponentsInChildren<PlaceHolder>(true))
                                   .FindAll(ph => ph.isContainer == true);
            PlaceHolder dest = Utils.GetRandomElement<PlaceHolder>(containers);
             
            if (dest == null)
            {
                Debug.Log("No place for access card found!");
            }

            // The chosen container is emptied so that the access card is its only content.
            dest.Empty(); // Remove previously loot

            House.Instance.PlaceObject(accessCard.gameObject, dest, true);


            // Setup Door password
            ElectronicDoor[] doors = House.Instance.GetComponentsInChildren<ElectronicDoor>();

            // Every electronic door under the house gets a reference to this same card instance.
            foreach(ElectronicDoor d in doors)
            {
                d.accessCard = accessCard;
            }

            // Place Key card
            Pickable elevatorKey =  Instantiate(Resources.Load<Pickable>("Prefabs/Items/Special/elevator_key"));

            // The elevator key goes on the second map, so a museum needs at least two maps.
            map = House.Instance.maps[1];
            containers = new List<PlaceHolder>(map.GetComponentsInChildren<PlaceHolder>())
                                   .FindAll(ph => ph.isContainer == true);
            dest = Utils.GetRandomElement<PlaceHolder>(containers);
             
            if (dest == null)
            {
                Debug.Log("No place for key  found!");
            }

            dest.Empty(); // Remove previously loot

            House.Instance.PlaceObject(elevatorKey.gameObject, dest, true);


            // Setup elevator key
            Elevator[] elevators = House.Instance.GetComponentsInChildren<Elevator>();

            // All elevators share the one key instance placed above.
            foreach(Elevator e in elevators)
            {
                e.key = elevatorKey;
            }

        }

        public void ShowAlarmTip()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("alarm_warning_tip_1"), DialogBalloon.BOB_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("alarm_warning_tip_2"), DialogBalloon.BOB_HEAD);
            // Setting the flag stops InitializeCoroutine from scheduling this tip again.
            Persistence.GameData.alarmTipShown = true;
        }

        public void ShowMuseumTip()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("museum_tip"), DialogBalloon.BOB_HEAD);
            Persistence.GameData.museumTipShown = true;
        }
        
        public void FinalPrizeAdquired()
        {
            // This is fired by HeistPopUp when the user clicks the escape or close button
            // in the pop up showing the Grand Prize
            Hud.Instance.ShowDialog(Local.Instance.Value("final_prize_adquired"), DialogBalloon.BURGLAR_HEAD);
        }
    }
}

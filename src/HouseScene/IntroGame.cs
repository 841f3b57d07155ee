/*
 * Runs the tutorial heist as a small state machine held in tutorialState. Initialize prepares the
 * shared game data, the house, the camera and the HUD, then puts one spawned mission item into the
 * house's safe box. From there, progress comes from three trigger callbacks, which
 * TutorialSceneTrigger calls when the player enters a zone, and from Update, which grants the
 * tools once the first conversation ends. The state only moves forward, from WITHOUT_MISSION
 * through RECEIVE_TOOLS and FIRST_MISSION_ASSIGNED to FINAL_MISSION_ASSIGNED. After that the exit
 * button is enabled, and pressing it loads the neighborhood scene.
 */
using System.Collections.Generic;
using UnityEngine;
using HouseScene;
using GameAnalyticsSDK;
using UnityEngine.SceneManagement;

namespace HouseScene
{
    public class IntroGame : BaseGame
    {
        /// <summary>
        /// Stages in the order they are reached. RECEIVE_TOOLS lasts only while the first
        /// conversation is still playing, and FINAL_MISSION_ASSIGNED is reached once the player
        /// brings back the safe-box item.
        /// </summary>
        public enum State { WITHOUT_MISSION = 0, RECEIVE_TOOLS, FIRST_MISSION_ASSIGNED, FINAL_MISSION_ASSIGNED };

        /// <summary>
        /// Public, so the inspector can set it; otherwise it starts at WITHOUT_MISSION, the enum's
        /// zero value.
        /// </summary>
        public State tutorialState;

        /// <summary>
        /// Instantiated once in InitializeTutorialElements; the backpack check below compares
        /// against that instance, not against this prefab.
        /// </summary>
        public Item itemToStealPrefab;

        /// <summary>
        /// The spawned copy placed in the safe box. Its Pickable component is what
        /// PlayerHasTheMissionItem and RemoveMissionItem look for.
        /// </summary>
        private Item itemToSteal;
        /// <summary>
        /// Found among the house's children, including inactive ones, and filled with itemToSteal.
        /// </summary>
        private SafeBox safeBox;

        /// <summary>
        /// The order of steps matters. The pickable scans run before InitializeTutorialElements, so
        /// the mission item, which is created afterwards, is neither disabled nor destroyed by
        /// them. The HUD flags are set before SwitchToHouseHud so the house HUD starts without
        /// backpack, exit or silent-walk controls.
        /// </summary>
        public override void Initialize()
        {
            // Writes to the shared game data that a tutorial heist is running; ButtonExitPressed
            // later replaces the neighborhood with POOR.
            Persistence.GameData.gameState = Persistence.State.HEIST;
            Persistence.GameData.neighborhood = Persistence.Neighborhood.TUTORIAL;
            Persistence.GameData.comingFromTutorial = true;

            House.Instance.InitializeMaps();

            DisableAllPickableItems();
            RemoveAllHiddenItems();

            CreateBackpack();
            Player.Instance.MovePlayerToStart();
            // The camera follows the player's sprite and is snapped to the player's current
            // position, so the first frame already shows them.
            Camera.main.GetComponent<PlayerCamera>().starring = Player.Instance.GetComponent<SpriteRenderer>();
            Camera.main.GetComponent<PlayerCamera>().MoveToPosition(Player.Instance.transform.position);

            // Each control comes back at a stage: the backpack when ObtainBackpack runs, and
            // silent walk and exit when the mission item is handed over.
            Hud.Instance.BackpackEnabled = false;
            Hud.Instance.ExitEnabled = false;
            Hud.Instance.SilentWalkEnabled = false;
            Hud.Instance.SwitchToHouseHud();

            InitializeTutorialElements();

            SoundManager.Instance.StopMusic();

            // The tip is invoked after the same 1.5 seconds as the fade, so it appears as the
            // screen clears. Invoke finds the method by its string name, so renaming ShowIntroTip
            // would silently stop the tip.
            Hud.Instance.FadeOutTransitionScreen(1.5f);
            Invoke("ShowIntroTip", 1.5f);
        }

        private void InitializeTutorialElements()
        {
            itemToSteal = Instantiate(itemToStealPrefab);
            itemToSteal.GetComponent<Pickable>().disposable = false;
            // Passing true includes inactive children. If the house held several safe boxes, only
            // the first one found would receive the item and the callback.
            safeBox = House.Instance.GetComponentInChildren<SafeBox>(true);
            safeBox.Fill(itemToSteal);
            // Opening the box shows the backpack help line through OnSafeBoxOpened.
            safeBox.SetOpenCallbackFunction(OnSafeBoxOpened);
        }

        private void DisableAllPickableItems()
        {
            // Includes inactive objects, so every pickable already in the house is switched off,
            // whether or not it is active yet.
            Pickable[] pickables = House.Instance.GetComponentsInChildren<Pickable>(true);
            foreach (Pickable pickable in pickables)
            {
                pickable.enabled = false;
            }
        }

        private void RemoveAllHiddenItems()
        {
            // Scans again after disabling, and destroys those flagged hidden. Unity's Destroy
            // takes effect at the end of the frame, so the objects still exist for the rest of
            // Initialize.
            Pickable[] pickables = House.Instance.GetComponentsInChildren<Pickable>(true);
            foreach (Pickable pickable in pickables)
            {
                if (pickable.hidden)
                {
                    Destroy(pickable.gameObject);
                }
            }
        }

        /// <summary>
        /// Room entry gives the intro line only before the mission is given, and the leaving line
        /// once it is done. In RECEIVE_TOOLS and FIRST_MISSION_ASSIGNED nothing is shown.
        /// </summary>
        public void EnteredRoomTrigger()
        {
            if (tutorialState == State.WITHOUT_MISSION)
            {
                PlayIntroMessage();
            }
            else
            {
                if (tutorialState == State.FINAL_MISSION_ASSIGNED)
                {
                    PlayLeavingMessage();
                }
            }
        }

        /// <summary>
        /// Polled each frame. In RECEIVE_TOOLS it waits for the dialog queue to empty, then
        /// schedules the tools. The state is advanced in the same step, so the tools are granted
        /// exactly once.
        /// </summary>
        public void Update()
        {
            if ((tutorialState == State.RECEIVE_TOOLS) && Hud.Instance.IsDialogFinished())
            {
                ObtainTools();
                tutorialState = State.FIRST_MISSION_ASSIGNED;
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("Back key pressed");
                // Escape is handed to the inherited BackButtonPressed.
                BackButtonPressed();
            }
        }

        /// <summary>
        /// The grey cat's reaction depends on the stage. On the first visit it plays the briefing
        /// and moves to RECEIVE_TOOLS, after which Update hands out the tools. While in
        /// FIRST_MISSION_ASSIGNED, carrying the item completes the mission, and arriving without it
        /// repeats the assignment. During RECEIVE_TOOLS nothing happens, so the player cannot
        /// trigger the briefing twice.
        /// </summary>
        public void EnteredGreyCatTrigger()
        {
            if (tutorialState == State.WITHOUT_MISSION)
            {
                PlayFirstConversation();
                tutorialState = State.RECEIVE_TOOLS;
                GameAnalytics.NewDesignEvent("Tutorial asignment started");
            }
            else
            {
                if (tutorialState == State.FIRST_MISSION_ASSIGNED)
                {
                    if (PlayerHasTheMissionItem())
                    {
                        // The item and the tools are taken back before the second conversation and
                        // before exit and silent walk are enabled; the backpack itself stays.
                        RemoveMissionItem();
                        RemoveTools();
                        PlaySecondConversation();
                        ActivateSilenceButton();
                        ActivateExit();
                        tutorialState = State.FINAL_MISSION_ASSIGNED;
                        GameAnalytics.NewDesignEvent("Tutorial asignment completed");
                    }
                    else
                    {
                        PlayRepeatAssignment();
                    }
                }
                else
                {
                    if (tutorialState == State.FINAL_MISSION_ASSIGNED)
                    {
                        PlayEndingLineRepeat();
                    }
                }
            }
        }

        /// <summary>
        /// The silent-walking hint is shown only after the final mission is given; this call passes
        /// no speaker head, unlike the conversations.
        /// </summary>
        public void EnteredDogTrigger()
        {
            if (tutorialState == State.FINAL_MISSION_ASSIGNED)
            {
                Hud.Instance.ShowDialog(Local.Instance.Value("silent_walking_hint"));
            }
        }

        private void PlayIntroMessage()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_0"), DialogBalloon.GREY_CAT_HEAD);
        }

        /// <summary>
        /// Each call adds one localized line, voiced by the grey cat or the burglar through the
        /// head argument. Update holds the tools back until IsDialogFinished reports this whole
        /// sequence done.
        /// </summary>
        private void PlayFirstConversation()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_2"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_3"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_4"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_4b"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_5"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_6"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_7"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_8"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_9"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_10"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_11"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_12"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_13"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_14"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_15"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_16"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_17"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_18"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_19"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_20"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_21"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_22"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_23"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_24"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_25"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_26"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_27"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_28"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_29"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_30"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_31"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_1_32"), DialogBalloon.GREY_CAT_HEAD);
        }

        private void ActivateBackpack()
        {

        }

        /// <summary>
        /// The rewards are staggered at 0.5, 2.0 and 3.5 seconds, 1.5 seconds apart, so their
        /// sounds and floating texts come one at a time. The methods are invoked by string name, so
        /// renaming them would silently drop the rewards.
        /// </summary>
        private void ObtainTools()
        {
            Invoke("ObtainBackpack", 0.5f);
            Invoke("ObtainLockPick", 2.0f);
            Invoke("ObtainSafeBoxKit", 3.5f);
        }

        /// <summary>
        /// Takes back exactly the two tools added by ObtainLockPick and ObtainSafeBoxKit, matched
        /// by their denomination.
        /// </summary>
        private void RemoveTools()
        {
            Persistence.GameData.equipmentList.Remove(GameRules.LockPick1.denomination);
            Persistence.GameData.equipmentList.Remove(GameRules.SafeBoxKit1.denomination);
        }

        private void ObtainBackpack()
        {
            SoundManager.Instance.PlayFx("backpack");
            // The floating text is placed 1.5 units above the player's current position; the other
            // two rewards use the same offset.
            Hud.Instance.ShowFloatingText(Local.Instance.Value("backpack_obtained"), (Vector2)Player.Instance.transform.position + new Vector2(0.0f, 1.5f));
            Hud.Instance.BackpackEnabled = true;
            // The HUD is switched again after BackpackEnabled changes, the same order Initialize
            // uses, so the backpack control appears.
            Hud.Instance.SwitchToHouseHud();
        }

        private void ObtainLockPick()
        {
            SoundManager.Instance.PlayFx("backpack");
            Hud.Instance.ShowFloatingText(Local.Instance.Value("lock_pick_obtained"), (Vector2)Player.Instance.transform.position + new Vector2(0.0f, 1.5f));
            Persistence.GameData.equipmentList.Add(GameRules.LockPick1.denomination);
        }

        private void ObtainSafeBoxKit()
        {
            SoundManager.Instance.PlayFx("backpack");
            Hud.Instance.ShowFloatingText(Local.Instance.Value("safe_box_kit_obtained"), (Vector2)Player.Instance.transform.position + new Vector2(0.0f, 1.5f));
            Persistence.GameData.equipmentList.Add(GameRules.SafeBoxKit1.denomination);
        }

        private void ActivateExit()
        {
            Hud.Instance.ExitEnabled = true;
        }

        private void ActivateSilenceButton()
        {
            Hud.Instance.SilentWalkEnabled = true;
        }

        /// <summary>
        /// Queued in the same way as the first conversation. The mission is already marked final
        /// when this plays, so later visits to the cat give the ending repeat line.
        /// </summary>
        private void PlaySecondConversation()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_1"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_2"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_3"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_4"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_5"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_6"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_7"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_8"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_9"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_10"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_11"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_12"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_13"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_14"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_15"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_16"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_17"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_18"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_19"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_20"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_21"), DialogBalloon.BURGLAR_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_22"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_23"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_24"), DialogBalloon.GREY_CAT_HEAD);
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_2_25"), DialogBalloon.GREY_CAT_HEAD);
        }

        private void PlayRepeatAssignment()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_repeat_1"), DialogBalloon.GREY_CAT_HEAD);
        }

        /// <summary>
        /// Compares against the Pickable of the spawned instance, so only that exact object counts;
        /// another copy of the prefab would not.
        /// </summary>
        private bool PlayerHasTheMissionItem()
        {
            if (Backpack.Instance.items.Contains(itemToSteal.GetComponent<Pickable>()))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RemoveMissionItem()
        {
            // Removes that one instance from the backpack's item list; the rest of the backpack is
            // untouched.
            Backpack.Instance.items.Remove(itemToSteal.GetComponent<Pickable>());
        }

        private void PlayEndingLineRepeat()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_repeat_2"), DialogBalloon.GREY_CAT_HEAD);
        }

        private void PlayLeavingMessage()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_dialog_leaving"), DialogBalloon.GREY_CAT_HEAD);
        }

        /// <summary>
        /// Sets night to 0 and the neighborhood to POOR before the scene change, fades in the
        /// transition screen over 2 seconds, and loads the scene once that fade has run.
        /// </summary>
        public override void ButtonExitPressed()
        {
            SoundManager.Instance.PlayFx("click");
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Tutorial", "GreyCatHouse");

            Debug.Log("The heist is over");

            Persistence.GameData.night = 0;
            Persistence.GameData.neighborhood = Persistence.Neighborhood.POOR;

            Hud.Instance.SwitchToTransitionHud();
            Hud.Instance.FadeInTransitionScreen(2.0f);
            // Called by string name, so the scene loads only if LoadNeighborhoodScene keeps that
            // name.
            Invoke("LoadNeighborhoodScene", 2.0f);
        }

        private void LoadNeighborhoodScene()
        {
            SceneManager.LoadScene("Neighborhood");
        }

        /// <summary>
        /// Registered with the safe box in InitializeTutorialElements and run when the box is
        /// opened.
        /// </summary>
        private void OnSafeBoxOpened()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("backpack_help"));
        }


        /// <summary>
        /// Invoked by name from Initialize after the opening fade.
        /// </summary>
        private void ShowIntroTip()
        {
            Hud.Instance.ShowDialog(Local.Instance.Value("intro_message"), DialogBalloon.BURGLAR_HEAD);
        }
    }
}

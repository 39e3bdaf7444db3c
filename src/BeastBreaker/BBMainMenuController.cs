/*
 * Drives the main menu. It sets itself up once: it plays menu music and the background video,
 * finds the newest local save to decide which buttons show, and opens the view. Each button
 * handler either opens a side menu (load, settings, credits) or tears the menu down through
 * Cleanup. In the second case it asks the scene transitioner to load sceneID with LoadOptions for
 * a new game, a continue or a chosen save. isTransitioning, set by Cleanup, makes later New Game,
 * Continue and Load clicks return early.
 */
using System;
using System.Threading.Tasks;
using BeastBreaker.Save;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Galnefen;
using Galnefen.AssetManagement;
using Galnefen.SaveSystem;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace BeastBreaker
{
    public class BBMainMenuController : AddressableMonoBehaviour, ISceneDataReceiver
    {
        public MainMenuView view;
        public Data.SceneID sceneID;
        public SaveMenuController saveMenu;
        public GalnefenVideo backgroundVideo;
        public Data.MusicTrack musicTrack;
        public AssetReferenceGameObject creditsPrefab;

        /// <summary>
        /// Filled by FindMostRecentSave; null when no local save exists, which also hides the
        /// Continue and Load buttons.
        /// </summary>
        private BBSave mostRecentSave;
        private const int MAX_SAVE_SLOTS = 32;
        private const string FINAL_QUEST_ID = "Q25d_FinalBoss";

        private bool isSetup;
        private bool isTransitioning;

        /// <summary>
        /// Sets up here only when the scene transitioner already reports the scene as set up;
        /// otherwise setup waits for OnReceivedData.
        /// </summary>
        private async void Start()
        {
            if (BBToolbox.I.sceneTransitioner.sceneIsSetUp)
                await Setup();
        }

        public async void OnReceivedData(SceneData sceneData) 
        {
            await Setup();
            // Marked only after Setup finishes, so the transitioner sees the scene as set up once
            // music, save lookup, video and view opening are done.
            await BBToolbox.I.sceneTransitioner.MarkSceneAsSetUp(true);
        }

        private async Task Setup()
        {
            if (isSetup) return; // Setup can be called from Start or OnReceivedData, so make sure it can only happen once per instance
            isSetup = true;

            SoundController.I.PlayMusic(musicTrack);

            await FindMostRecentSave();

            if (backgroundVideo == null)
                Debug.LogWarning("MainMenu background video is null");
            else
                await backgroundVideo.Play();

            await view.Open();
        }

        private async Task Cleanup()
        {
            // Set first so guarded clicks arriving while the view closes are ignored.
            isTransitioning = true;

            SoundController.I.StopMusic(musicTrack);

            await view.Close();
        }

        public virtual async void OnEnable()
        {
            view.onClickNewGame += OnClickNewGame;
            view.onClickNewGamePlus += OnClickNewGamePlus;
            view.onClickContinue += OnClickContinue;
            view.onClickLoad += OnClickLoad;
            view.onClickSettings += OnClickSettings;
            view.onClickQuit += OnClickQuit;
            view.onClickCredits += OnClickCredits;

            // Handlers are attached before the view opens, so its buttons respond as soon as it
            // shows.
            await view.Open();
        }

        public virtual async void OnDisable()
        {
            view.onClickNewGame -= OnClickNewGame;
            view.onClickNewGamePlus -= OnClickNewGamePlus;
            view.onClickContinue -= OnClickContinue;
            view.onClickLoad -= OnClickLoad;
            view.onClickSettings -= OnClickSettings;
            view.onClickQuit -= OnClickQuit;
            view.onClickCredits -= OnClickCredits;

            await view.Close();
        }

        public virtual async void OnClickNewGame()
        {
            TryStartNewGame(isNewGamePlus: false);
        }

        public virtual async void OnClickNewGamePlus()
        {
            TryStartNewGame(isNewGamePlus: true);
        }

        private async void TryStartNewGame(bool isNewGamePlus)
        {
            if (isTransitioning)
                return;

            // Claimed before the save count is awaited, so a second click during the lookup
            // returns early.
            isTransitioning = true;
            var saves = await BBToolbox.I.saveSystem.GetAllLocalSaves<BBSave>(SaveLocation.persistentDataPath);
            // With MAX_SAVE_SLOTS at 32, 31 existing saves still allow a new game, while 32 or
            // more show the alert instead.
            if (saves.Count >= MAX_SAVE_SLOTS)
            {
                // Released here because no transition follows, so the player can delete a save and
                // try again.
                isTransitioning = false;
                var alertMenu = await BBToolbox.I.GetAlertMenu();
                await alertMenu.Prompt("Too Many Saves!", "You've hit the maximum number of save slots. Please delete a save to start a new game.");
                return;
            }

            await Cleanup();

            Debug.Log($"Clicked New Game on main menu, transitioning to scene {sceneID}");

            BBToolbox.I.sceneTransitioner.TransitionToScene(
                sceneID,
                new Data.LoadOptions()
                {
                    startNewGame = true,
                    isNewGamePlus = isNewGamePlus
                }
            );
        }

        public virtual async void OnClickContinue()
        {
            if (isTransitioning)
                return;

            if (mostRecentSave == null)
                Debug.LogError("Clicked continue, but there is no most recent save to load");

            await Cleanup();

            Debug.Log($"Clicked Continue on main menu, transitioning to scene {sceneID}");

            BBToolbox.I.sceneTransitioner.TransitionToScene(sceneID, new Data.LoadOptions() { saveToLoad = mostRecentSave });
        }

        public virtual async void OnClickLoad()
        {
            if (isTransitioning)
                return;

            Debug.Log($"Clicked Load on main menu, opening load menu");
            // Resolves to null when the player closes the save menu without picking one;
            // isTransitioning stays unset until Cleanup, so the menu remains usable.
            var save = await saveMenu.LoadSave<BBSave>();
            if (save == null)
            {
                Debug.Log("User closed the save menu without choosing a save");
                return;
            }

            await Cleanup();

            Debug.Log($"Transitioning to scene {sceneID} with save \"{save.metadata.name}\"");

            bool returnHome = false;
            // A save made during a battle or an expedition continues from its start on load,
            // with the option to return to home base instead
            if (save.state.scene == Data.SceneID.Battle || save.state.scene == Data.SceneID.Expedition)
            {
                // The tutorials don't offer the choice
                if (save.world.selectedExpedition?.quest != "Q01_Tutorial1" &&
                    save.world.selectedExpedition?.quest != "Q02_Tutorial2"
                )
                {
                    // For a battle save the first option reads Continue battle, otherwise Continue
                    // expedition; index 0 continues and index 1 returns home.
                    var alertMenu = await BBToolbox.I.GetAlertMenu();
                    var options = new string[] { $"Continue  {(save.state.scene == Data.SceneID.Battle ? "battle" : "expedition")}", "Return to home base" };
                    // Only index 1, the second option, sets returnHome; any other result keeps the
                    // save's own scene.
                    returnHome = await alertMenu.PromptOptions("Continue where you left off?", $"Would you like to continue from the start of the {(save.state.scene == Data.SceneID.Battle ? "battle" : "expedition")} you were on or would you like to return to home base?", options) == 1;
                }
            }

            // returnHome can only be true after the prompt, so tutorial saves and saves outside
            // battles and expeditions always pass SceneID.None.
            BBToolbox.I.sceneTransitioner.TransitionToScene(sceneID, new Data.LoadOptions()
            {
                saveToLoad = save,
                sceneToTransitionTo = returnHome ? Data.SceneID.BaseEditor : Data.SceneID.None
            });
        }

        public virtual async void OnClickCredits()
        {
            // Loads the credits prefab through the asset manager under the Credits group each time
            // credits are opened.
            var rawPrefab = await AssetManagement.BBAssetManager.I.Load<GameObject>(creditsPrefab, AssetManagement.BBAssetGroup.Credits, "credits prefab");
            BBCreditsController credits = Object.Instantiate(rawPrefab).GetComponent<BBCreditsController>();
            // Passing false skips the final-scene music change and post-credits dialogue, so this
            // only shows and closes the credits.
            await credits.Resolve(false);
            Destroy(credits.gameObject);
        }

        public virtual async void OnClickSettings()
        {
            var settings = await BBToolbox.I.GetSettingsMenu();
            await settings.Resolve();
        }

        public virtual void OnClickQuit()
        {
            BBToolbox.I.platform.Quit();
        }

        private async Task FindMostRecentSave()
        {
            // Looks only in the persistent data path, the same place TryStartNewGame counts saves.
            mostRecentSave = await BBToolbox.I.saveSystem.GetMostRecentLocalSave<BBSave>(SaveLocation.persistentDataPath);

            // Continue and Load share one condition, so with no saves both buttons are hidden.
            view.ShowContinueButton(mostRecentSave != null);
            view.ShowLoadButton(mostRecentSave != null);

            if (mostRecentSave == null)
                Debug.Log("Failed to find any recent saves");
            else
                Debug.Log("Most recent save: " + SaveMenuView.FormatSaveDate(mostRecentSave));
        }
    }
}

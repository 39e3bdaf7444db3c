using BeastBreaker.Data;
using BeastBreaker.Save;
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;
using Galnefen.Attributes;

namespace BeastBreaker
{
    /// <summary>
    /// Runs in the loading scene. It picks a save source, loads it, then hands the result to the
    /// scene transitioner.
    /// </summary>
    public class LoadingSceneManager : MonoBehaviour, ISceneDataReceiver
    {
        [SerializeField] private LoadMode loadMode = LoadMode.LoadFromUnitySaveAsset;
        [Header("Loading")]
        [SerializeField] private BBSaveAsset newGameSaveAsset;
        [SerializeField] private BBSaveAsset newGamePlusSaveAsset;
        /// <summary>
        /// Also used by LoadFromMostRecentSaveFile as a fallback when no local saves exist.
        /// </summary>
        [SerializeField, ShowIfEnum("loadMode", nameof(LoadMode.LoadFromUnitySaveAsset), nameof(LoadMode.LoadFromMostRecentSaveFile))] private BBSaveAsset saveAsset;
        [SerializeField, ShowIfEnum("loadMode", nameof(LoadMode.GoToSceneWithoutLoading))] private SceneID scene = SceneID.GameBoard;

        private LoadOptions loadOptions = null;
        private bool hasReceivedSceneData = false;

        private async void Start()
        {
            // In the editor, waits 0.1 s for scene data. If none arrived, the scene was opened
            // directly, so loading proceeds with empty data. Builds outside the editor wait for
            // OnReceivedData.
            if (Application.isEditor)
            {
                await Await.Seconds(0.1f);

                if (!hasReceivedSceneData)
                {
                    Debug.Log("Manually calling LoadingSceneManager.OnReceivedData (should only happen when launching the Loading scene directly)");
                    OnReceivedData(new SceneData());
                }
            }
        }

        /// <summary>
        /// async void: callers cannot await this or observe its exceptions.
        /// </summary>
        public async void OnReceivedData(SceneData sceneData)
        {
            // Set before the first await so Start's editor fallback does not start a second load.
            hasReceivedSceneData = true;
            loadOptions = sceneData.GetData<LoadOptions>();

            await BBToolbox.I.sceneTransitioner.MarkSceneAsSetUp(startUnderneath: false);

            await LoadAndTransitionToNextScene();
        }

        private async Task LoadAndTransitionToNextScene()
        {
            SceneID nextScene = SceneID.None;
            SceneData nextSceneData = null;

            // Precedence is an explicit save, then a new game, then the inspector loadMode.
            if (loadOptions?.saveToLoad != null)
            {
                Debug.Log($"Loading from save \"{loadOptions.saveToLoad.metadata.name}\" ({Galnefen.SaveSystem.SaveMenuView.FormatSaveDate(loadOptions.saveToLoad)}) that was passed into the scene...");
                (nextScene, nextSceneData) = await LoadGameDataFromSave(loadOptions.saveToLoad);
            }
            // Some menus will be able to send the StartNewGame option
            else if (loadOptions?.startNewGame == true)
            {
                Debug.Log($"Loading and saving a new game using \"{(loadOptions.isNewGamePlus ? newGamePlusSaveAsset.name : newGameSaveAsset.name)}\" as the base...");
                (nextScene, nextSceneData) = await LoadGameDataFromNewGameSaveAsset(loadOptions?.isNewGamePlus == true);
            }
            // Or we're ready to launch the game
            else
            {
                switch (loadMode)
                {
                    // In editor, we can load directly and skip the loading stuff because we should have all the data we need
                    case LoadMode.GoToSceneWithoutLoading:
                        Debug.Log("Skipping any kind of loading (Load Mode = \"Go To Scene Without Loading\")...");
                        nextScene = scene;
                        break;

                    // Always a good choice for Continue from Title
                    case LoadMode.LoadFromMostRecentSaveFile:
                        Debug.Log("Loading from most recent save file...");
                        (nextScene, nextSceneData) = await LoadGameDataFromMostRecentSave();
                        break;

                    // But we should primarily load from a local save asset if possible
                    case LoadMode.LoadFromUnitySaveAsset:
                        Debug.Log("Loading from save asset...");
                        (nextScene, nextSceneData) = await LoadGameDataFromSaveAsset();
                        break;
                }
            }

            // If loadOptions exist and say to go somewhere specific, override
            if (Application.isEditor && loadOptions != null && loadOptions?.originalEditorScene != SceneID.None)
            {
                nextScene = loadOptions.originalEditorScene;
            }
            else if (loadOptions?.sceneToTransitionTo != SceneID.None && loadOptions != null)
            {
                nextScene = loadOptions.sceneToTransitionTo;
            }

            // If the next scene is still none, we're probably going directly there
            if (nextScene == SceneID.None)
            {
                nextScene = scene;
            }

            // If no scene data was loaded, use an empty one
            if (nextSceneData == null)
            {
                nextSceneData = new SceneData();
            }

            // Every transition from here is flagged justLoadedSave, even when nothing was loaded.
            nextSceneData.AddData(new SceneTransitioner.SceneTransitionMetadata() { justLoadedSave = true });

            // We should be ready for the scene
            BBToolbox.I.sceneTransitioner.TransitionToScene(nextScene, nextSceneData);
        }

        /// <summary>
        /// Returns loaded data from the most recent save file if possible, or save asset otherwise.
        /// </summary>
        private async Task<(SceneID, SceneData)> LoadGameDataFromMostRecentSave()
        {
            var allSaves = await BBToolbox.I.saveSystem.GetAllLocalSaves<BBSave>(Galnefen.SaveSystem.SaveLocation.ApplicationPersistenceFolder);

            // Aggregate below throws on an empty sequence, so the empty case is handled first.
            if (allSaves.Count == 0)
            {
                Debug.LogWarning("No local save files found! Loading from save asset instead...");
                return await LoadGameDataFromSaveAsset();
            }

            // Keeps the save with the largest numericDatetime. On a tie the later one in the list
            // wins.
            var mostRecentSave = allSaves.Aggregate((a, b) => a.metadata.numericDatetime > b.metadata.numericDatetime ? a : b);
            var (sceneToTransitionTo, sceneData) = await LoadGameDataFromSave(mostRecentSave);

            Debug.Log($"Loaded game data from save file \"{mostRecentSave.metadata.saveId}\"!");

            return (sceneToTransitionTo, sceneData);
        }

        /// <summary>
        /// Returns loaded data for a new game from the new game (or new game plus) save asset.
        /// </summary>
        private async Task<(SceneID, SceneData)> LoadGameDataFromNewGameSaveAsset(bool isNewGamePlus)
        {
            return await SaveSystem.I.LoadNewGame(isNewGamePlus ? newGamePlusSaveAsset.save : newGameSaveAsset.save);
        }

        /// <summary>
        /// Returns loaded data from the editor save asset on disk.
        /// </summary>
        private async Task<(SceneID, SceneData)> LoadGameDataFromSaveAsset()
        {
            // Returns the default tuple with null SceneData. The caller then falls back to the
            // inspector scene and an empty SceneData.
            if (saveAsset == null)
            {
                Debug.LogWarning("No local save asset found! Skipping loading altogetehr...");
                return default;
            }

            var (sceneToTransitionTo, sceneData) = await LoadGameDataFromSave(saveAsset.save);

            Debug.Log($"Loaded game data from save asset \"{saveAsset.name}\"!");

            return (sceneToTransitionTo, sceneData);
        }

        /// <summary>
        /// Returns loaded data from a valid save. Useful for loading from a file or whatnot.
        /// </summary>
        private async Task<(SceneID, SceneData)> LoadGameDataFromSave(BBSave save)
        {
            return await SaveSystem.I.Load(save);
        }

        private enum LoadMode
        {
            GoToSceneWithoutLoading,
            LoadFromMostRecentSaveFile,
            LoadFromUnitySaveAsset,
        }
    }
}

/*
 * Changes scenes by SceneID, mapping each ID to a scene name through its enum field name. After
 * loading, it hands the SceneData to the ISceneDataReceivers under the new scene's root objects.
 * sceneIsSetUp turns false when a transition starts and turns true again only when
 * MarkSceneAsSetUp is called, so other code can poll it to learn when the new scene is ready.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BeastBreaker.Data;
using UnityAsync;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeastBreaker
{
    public class SceneTransitioner
    {
        public class SceneTransitionMetadata
        {
            public bool justLoadedSave;
        }

        public event Action<SceneID> onPreTransitionToScene;

        // A scene launched directly is already set up; a transition clears this until the new scene marks itself
        public bool sceneIsSetUp { get; private set; } = true;

        public SceneID GetCurrentSceneID()
        {
            // Any active scene whose name is not a SceneID member name maps to SceneID.None.
            return Enum.TryParse(SceneManager.GetActiveScene().name, out SceneID sceneID) ? sceneID : SceneID.None;
        }

        public void TransitionToScene(SceneID scene, LoadOptions loadOptions)
        {
            TransitionToScene(scene, new SceneData(loadOptions));
        }

        /// <summary>
        /// This is async void, so callers cannot await it; they follow its progress through
        /// onPreTransitionToScene and sceneIsSetUp.
        /// </summary>
        public async void TransitionToScene(SceneID scene, SceneData sceneData, bool immediate = false)
        {
            string sceneName = GetSceneName(scene);
            Debug.Log($"Transitioning to scene \"{sceneName}\"...");

            onPreTransitionToScene?.Invoke(scene);
            sceneIsSetUp = false;

            // Let the current scene finish its frame, unless asked to leave right away
            if (!immediate)
            {
                await Await.NextUpdate();
            }

            // In its default single mode, LoadSceneAsync replaces the loaded scenes and makes the
            // new one active, which the receiver loop below relies on.
            AsyncOperation load = SceneManager.LoadSceneAsync(sceneName);
            await Await.Until(() => load.isDone);

            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                // Without includeInactive, GetComponentsInChildren skips disabled objects, so
                // receivers on those objects get no data.
                foreach (ISceneDataReceiver receiver in root.GetComponentsInChildren<ISceneDataReceiver>())
                {
                    receiver.OnReceivedData(sceneData);
                }
            }
        }

        public Task MarkSceneAsSetUp(bool startUnderneath)
        {
            sceneIsSetUp = true;
            Debug.Log($"Scene \"{SceneManager.GetActiveScene().name}\" is set up{(startUnderneath ? " (started underneath the transition)" : "")}");
            return Task.CompletedTask;
        }

        // Scenes are named after the first-declared name of their SceneID (aliases share a value)
        private static string GetSceneName(SceneID scene)
        {
            // First throws when no field has this value, for example an int cast to SceneID that
            // no member declares.
            return typeof(SceneID).GetFields(BindingFlags.Public | BindingFlags.Static)
                .First(field => (SceneID)field.GetValue(null) == scene).Name;
        }
    }
}

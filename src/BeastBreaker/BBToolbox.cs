using System.Linq;
using System.Threading.Tasks;
using Galnefen;
using Galnefen.SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeastBreaker
{
    // Lives for the whole game: created on first use and kept across scenes
    public class BBToolbox : MonoBehaviour
    {
        public class Platform
        {
            public void Quit()
            {
                // Logs the request first, so the quit shows in the log even where Application.Quit
                // does nothing.
                Debug.Log("Quitting the game");
                Application.Quit();
            }
        }

        #region Singleton

        public static BBToolbox I
        {
            get
            {
                // Unity's null check also treats a destroyed toolbox as missing, so a new "BB
                // Toolbox" is created.
                if (instance == null)
                {
                    GameObject toolboxObject = new GameObject("BB Toolbox");
                    instance = toolboxObject.AddComponent<BBToolbox>();
                    DontDestroyOnLoad(toolboxObject);
                }

                return instance;
            }
        }

        private static BBToolbox instance;

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        #endregion Singleton

        public SceneTransitioner sceneTransitioner { get; } = new SceneTransitioner();
        public VoSaveManager saveSystem { get; } = new VoSaveManager();
        public Platform platform { get; } = new Platform();

        // The alert and settings menus belong to the current scene
        public Task<AlertMenu> GetAlertMenu()
        {
            // The task is already complete and holds null if the scene has no AlertMenu.
            return Task.FromResult(FindInScene<AlertMenu>());
        }

        public Task<SettingsMenu> GetSettingsMenu()
        {
            return Task.FromResult(FindInScene<SettingsMenu>());
        }

        private static T FindInScene<T>()
        {
            // Searches under every root, including inactive objects, so menus that start hidden
            // are found; the first match in root order is returned.
            T found = SceneManager.GetActiveScene().GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<T>(true))
                .FirstOrDefault();

            if (found == null)
            {
                Debug.LogError($"No {typeof(T).Name} found in scene \"{SceneManager.GetActiveScene().name}\"");
            }

            return found;
        }
    }
}

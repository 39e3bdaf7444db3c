/*
 * Each time the pause menu view opens, this object is activated only if the current scene ID
 * appears in scenes.
 */
using BeastBreaker;
using BeastBreaker.Data;
using UnityEngine;
using Galnefen;

namespace Shared
{
    public class PauseMenuOnlyActiveInScene : MonoBehaviour
    {
        [SerializeField]
        private SceneID[] scenes;
        [SerializeField]
        private PauseMenuController pauseMenuController;

        /// <summary>
        /// Subscribing in Awake rather than OnEnable keeps the handler attached while this object
        /// is inactive, so it can reactivate itself.
        /// </summary>
        private void Awake()
        {
            pauseMenuController.view.onOpened += Refresh;
        }

        private void OnDestroy()
        {
            pauseMenuController.view.onOpened -= Refresh;
        }

        private void Refresh()
        {
            SceneID currentSceneID = BBToolbox.I.sceneTransitioner.GetCurrentSceneID();
            int index = System.Array.IndexOf(scenes, currentSceneID);

            bool isActive = index != -1;

            gameObject.SetActive(isActive);
        }
    }
}

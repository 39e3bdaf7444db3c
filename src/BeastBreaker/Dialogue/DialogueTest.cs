/*
 * Test harness that creates its own DialogueManager and draws an immediate-mode GUI. It shows one
 * button per DialogueScriptTrigger value and Enable and Disable buttons per CompanionId. Scripts
 * the manager reports as triggered are logged by id and marked complete, and the game state events
 * are refreshed after each one.
 */
using System;
using System.Threading.Tasks;
using BeastBreaker.Data;
using UnityEngine;
using Galnefen;

namespace BeastBreaker.Dialogue
{
    public class DialogueTest : MonoBehaviour
    {
        DialogueManager manager;

        DialogueScriptTrigger[] allScriptTriggers;
        CompanionId[] allAccessPoints;

        void Awake()
        {
            manager = new DialogueManager();
            // The manager is built and initialised here, independent of GlobalGameData's dialogue
            // manager.
            manager.Initialize();

            manager.onScriptEventsTriggered += OnScriptsTriggered;

            // Enum values are cached once rather than enumerated on every OnGUI call.
            allScriptTriggers = (DialogueScriptTrigger[])Enum.GetValues(typeof(DialogueScriptTrigger));
            allAccessPoints = (CompanionId[])Enum.GetValues(typeof(CompanionId));
        }

        /// <summary>
        /// The handler has no await, so it runs to completion synchronously and returns a completed
        /// task.
        /// </summary>
        async Task OnScriptsTriggered(DialogueScriptMetadata[] scripts)
        {
            foreach (var script in scripts) {
                Debug.Log(script.id);

                manager.CompleteEvent(script.id);
                // Runs after each completion, so the refresh sees every script completed so far.
                manager.RefreshGameStateEvents();
            }
        }

        void OnGUI()
        {
            // All controls are laid out inside a fixed 500 by 500 area at the screen's top-left.
            GUILayout.BeginArea(new Rect(0, 0, 500, 500));
            GUILayout.BeginHorizontal();

            GUILayout.BeginVertical();

            foreach (var scriptTrigger in allScriptTriggers) {
                if (GUILayout.Button($"Trigger: {scriptTrigger}")) {
                    // The trigger is started without being awaited, so OnGUI does not wait for it.
                    AsyncUtils.FireAndForget(() => manager.Trigger(scriptTrigger));
                }
            }

            GUILayout.EndVertical();

            GUILayout.BeginVertical();

            foreach (var accessPoint in allAccessPoints) {
                GUILayout.BeginHorizontal();
                GUILayout.Label(accessPoint.ToString(), GUILayout.Width(100));
                if (GUILayout.Button("Enable")) {
                    manager.EnableAccessPoint(accessPoint);
                }
                if (GUILayout.Button("Disable")) {
                    manager.DisableAccessPoint(accessPoint);
                }
                GUILayout.EndHorizontal();
            }

            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
            GUILayout.EndArea();
        }
    }
}

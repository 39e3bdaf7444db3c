/*
 * Event list deserialized from a text asset's JSON, with lookup of a game state event by its
 * dialogue event's id and type.
 */
using System.Collections.Generic;
using Unity.Properties;
using Unity.Serialization.Json;
using UnityEngine;

namespace BeastBreaker.Dialogue
{
    [GeneratePropertyBag]
    public class GameStateEventDatabase
    {
        public List<DialogueGameStateEvent> events;

        public static GameStateEventDatabase Load(TextAsset asset)
        {
            return JsonSerialization.FromJson<GameStateEventDatabase>(asset.text);
        }

        /// <summary>
        /// Linear scan that returns the first event matching both id and type. With no match it
        /// logs a warning, sets the output to null and returns false.
        /// </summary>
        public bool TryGetEvent(string id, DialogueEventType type, out DialogueGameStateEvent gameStateEvent)
        {
            foreach (var e in events) {
                if (e.dialogueEvent.id == id && e.dialogueEvent.type == type) {
                    gameStateEvent = e;
                    return true;
                }
            }

            Debug.LogWarning("Could not load game state data for event \"" + id + "\"");
            gameStateEvent = null;
            return false;
        }
    }
}

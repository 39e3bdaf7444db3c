/*
 * Dialogue script metadata keyed by id, deserialized from a text asset's JSON with an extra
 * adapter for dialogue data asset references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Dialogue;
using Unity.Properties;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BeastBreaker.Dialogue
{
    [GeneratePropertyBag]
    public class ScriptMetadataDatabase
    {
        [CreateProperty]
        Dictionary<string, DialogueScriptMetadata> scripts;

        public static ScriptMetadataDatabase Load(TextAsset asset)
        {
            // The adapter is added to the default ones for this deserialization only.
            var parameters = new JsonSerializationParameters() {
                UserDefinedAdapters = new List<IJsonAdapter>() {
                    new AssetReferenceDialogueDataAdapter()
                }
            };
            
            return JsonSerialization.FromJson<ScriptMetadataDatabase>(asset.text, parameters);
        }

        public DialogueScriptMetadata Get(string id)
        {
            // A missing id returns null rather than throwing.
            if (!scripts.TryGetValue(id, out var metadata)) {
                return null;
            }
            
            return metadata;
        }

        public List<DialogueScriptMetadata> GetAll()
        {
            // ToList creates a new list, so callers can change it without affecting the
            // dictionary.
            return scripts.Values.ToList();
        }

        public void Add(DialogueScriptMetadata metadata)
        {
            // scripts has no initializer, so it is created on the first Add if still null; a
            // duplicate id makes Dictionary.Add throw.
            scripts ??= new Dictionary<string, DialogueScriptMetadata>();
            scripts.Add(metadata.id, metadata);
        }
    }
}

/*
 * Holds the settings state, built fresh by the initializer and then overlaid with the categories
 * found in a JSON file in the persistent data path. Awake builds and loads, Start broadcasts once,
 * ApplyChanges rebroadcasts after edits, and Save writes every category back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Galnefen
{
    public class SettingsController : MonoBehaviour
    {
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public SettingsStateInitializer initializer;
        public string fileName = "settings.json";

        public SettingsState state { get; private set; }

        public event Action<SettingsState> onChangedState;

        private string filePath => Path.Combine(Application.persistentDataPath, fileName);

        private void Awake()
        {
            state = initializer.CreateFreshSettingsFile();

            if (!File.Exists(filePath))
                return;

            var savedCategories = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(filePath));

            foreach (var category in savedCategories)
            {
                // Categories the initializer does not define are dropped. Each kept one is read as
                // the fresh object's runtime type, and a category absent from the file keeps its
                // fresh default.
                if (state.categories.TryGetValue(category.Key, out var freshCategory))
                    state.categories[category.Key] = category.Value.Deserialize(freshCategory.GetType(), jsonOptions);
            }

            Debug.Log("Loaded settings from " + filePath);
        }

        private void Start()
        {
            onChangedState?.Invoke(state);
        }

        public void ApplyChanges()
        {
            onChangedState?.Invoke(state);
        }

        public void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // The dictionary's object values are written by their runtime types, so every
            // category's fields reach the file.
            File.WriteAllText(filePath, JsonSerializer.Serialize(state.categories, jsonOptions));
        }
    }
}

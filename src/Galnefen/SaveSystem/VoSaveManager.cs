/*
 * Reads, writes and deletes saves as indented JSON files, one per save id, in a Saves folder under
 * Application.persistentDataPath. A caller stamps a save with UpdateSaveMetadata, which gives it a
 * fresh id and a timestamp that rises within a run. It then writes the save with
 * PersistSaveLocally and can delete the overwritten save by that save's old id. Loading
 * deserializes every readable file as the requested type, newest first, and GetMostRecentLocalSave
 * takes the head of that list. All file work is synchronous, so the returned Tasks are already
 * complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Galnefen.SaveSystem
{
    public class VoSaveManager
    {
        /// <summary>
        /// IncludeFields is needed because the save classes use public fields; without it
        /// System.Text.Json skips fields and writes empty objects.
        /// </summary>
        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        /// <summary>
        /// Last stamp handed out, shared across all instances, so two saves made in the same tick
        /// still differ.
        /// </summary>
        private static long lastNumericDatetime;

        // Every SaveLocation names the same folder
        private static string GetFolder(SaveLocation location) => Path.Combine(Application.persistentDataPath, "Saves");

        private static string GetPath(VoSave save, SaveLocation location) => Path.Combine(GetFolder(location), save.metadata.saveId + ".json");

        public Task<List<T>> GetAllLocalSaves<T>(SaveLocation location) where T : VoSave
        {
            List<T> saves = new List<T>();
            string folder = GetFolder(location);

            if (Directory.Exists(folder))
            {
                foreach (string path in Directory.GetFiles(folder, "*.json"))
                {
                    try
                    {
                        T save = JsonSerializer.Deserialize<T>(File.ReadAllText(path), jsonOptions);
                        if (save != null)
                            saves.Add(save);
                    }
                    catch (Exception e) when (e is JsonException || e is IOException)
                    {
                        Debug.LogWarning($"Skipping unreadable save file \"{path}\": {e.Message}");
                    }
                }
            }

            // Most recent first
            saves.Sort((a, b) => b.metadata.numericDatetime.CompareTo(a.metadata.numericDatetime));
            return Task.FromResult(saves);
        }

        public async Task<T> GetMostRecentLocalSave<T>(SaveLocation location) where T : VoSave
        {
            List<T> saves = await GetAllLocalSaves<T>(location);
            return saves.Count == 0 ? null : saves[0];
        }

        public void UpdateSaveMetadata(VoSave save, VoSave saveToOverwrite)
        {
            // Always a new id, so the save being overwritten can be deleted after this one is written
            save.metadata.saveId = Guid.NewGuid().ToString("N");
            // Example: if Now.Ticks is 1000 and the last stamp was also 1000, this gives 1001, so
            // the newest-first sort stays strict when the clock has not moved or went back.
            save.metadata.numericDatetime = Math.Max(DateTime.Now.Ticks, lastNumericDatetime + 1);
            lastNumericDatetime = save.metadata.numericDatetime;
        }

        public Task PersistSaveLocally(VoSave save, SaveLocation location)
        {
            Directory.CreateDirectory(GetFolder(location));
            string path = GetPath(save, location);
            // Serializing by the runtime type writes a subclass's own fields too; with the
            // declared type VoSave, only metadata would be written.
            File.WriteAllText(path, JsonSerializer.Serialize(save, save.GetType(), jsonOptions));
            Debug.Log($"Wrote save \"{save.metadata.name}\" to {path}");
            return Task.CompletedTask;
        }

        public Task DeleteLocalSave(VoSave save, SaveLocation location)
        {
            string path = GetPath(save, location);
            if (File.Exists(path))
            {
                File.Delete(path);
                Debug.Log($"Deleted save \"{save.metadata.name}\" at {path}");
            }
            return Task.CompletedTask;
        }
    }
}

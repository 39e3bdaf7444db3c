/*
 * Loads Addressables assets and tracks them per BBAssetGroup so a group can be awaited and
 * released as a whole. Every Load overload goes through LoadAsset. LoadAsset marks the load
 * pending in its group, turns an AssetReference into its runtime key and records a release for the
 * finished handle. It lowers the pending count in finally, whether the load succeeded or failed.
 * WaitUntilLoaded waits for that count to reach zero, then returns and resets the success count.
 * Unload runs and clears the recorded releases. The component is a singleton that is created on
 * first access and kept across scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galnefen;
using UnityAsync;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.AssetManagement
{
    public class BBAssetManager : MonoBehaviour
    {
        #region Singleton

        /// <summary>
        /// Creates the "Asset Manager" object on first access; Unity's null check also treats a
        /// destroyed instance as missing, so a new one is made after destruction.
        /// </summary>
        public static BBAssetManager I
        {
            get
            {
                if (instance == null)
                {
                    GameObject assetManagerObject = new GameObject("Asset Manager");
                    instance = assetManagerObject.AddComponent<BBAssetManager>();
                    DontDestroyOnLoad(assetManagerObject);
                }

                return instance;
            }
        }

        private static BBAssetManager instance;

        void OnDestroy()
        {
            // Clears the static instance only if it is this object, so destroying some other copy
            // leaves the live singleton in place.
            if (instance == this)
            {
                instance = null;
            }
        }

        #endregion Singleton

        private class Group
        {
            /// <summary>
            /// pending counts loads started but not yet finished; loaded counts non-null results
            /// since the last WaitUntilLoaded; releases holds one action per handle whose task
            /// completed without throwing.
            /// </summary>
            public int pending;
            public int loaded;
            public readonly List<Action> releases = new List<Action>();
        }

        private readonly Dictionary<BBAssetGroup, Group> groups = new Dictionary<BBAssetGroup, Group>();

        public Task<T> Load<T>(object key, BBAssetGroup group, string debugName)
        {
            return LoadAsset<T>(key, null, group, debugName);
        }

        public Task<T[]> Load<T>(IEnumerable<string> keys, BBAssetGroup group, string debugName)
        {
            // All loads start at once, and the array follows key order; a failed load leaves
            // default in its slot because LoadAsset catches the exception.
            return Task.WhenAll(keys.Select(key => LoadAsset<T>(key, null, group, debugName)));
        }

        public void Load<T>(object key, Action<T> onLoaded, BBAssetGroup group, string debugName)
        {
            // onLoaded is called for results that return, including null ones, and is not called
            // when the load throws.
            AsyncUtils.FireAndForget(() => LoadAsset(key, onLoaded, group, debugName));
        }

        // Completes once every load started in the group has finished (callbacks included);
        // returns how many assets it loaded since the last wait
        public async Task<int> WaitUntilLoaded(BBAssetGroup group)
        {
            Group g = GetGroup(group);
            await Await.Until(() => g.pending == 0);

            // The count is read and reset together, so two waits in a row report 3 and then 0 if
            // no new loads finish in between.
            int loaded = g.loaded;
            g.loaded = 0;
            return loaded;
        }

        public void Unload(BBAssetGroup group)
        {
            Group g = GetGroup(group);
            foreach (Action release in g.releases)
            {
                release();
            }

            // Only the releases list is cleared; pending and loaded are left as they are.
            Debug.Log($"Unloaded {g.releases.Count} assets in group {group}");
            g.releases.Clear();
        }

        private async Task<T> LoadAsset<T>(object key, Action<T> onLoaded, BBAssetGroup group, string debugName)
        {
            Group g = GetGroup(group);
            // pending is raised before the first await, so a WaitUntilLoaded started right after
            // this call already waits for the load.
            g.pending++;

            // AssetReference keys are replaced by their RuntimeKey; strings and any other key are
            // passed through unchanged.
            object runtimeKey = key is AssetReference reference ? reference.RuntimeKey : key;

            try
            {
                var handle = Addressables.LoadAssetAsync<T>(runtimeKey);
                T asset = await handle.Task;
                // The release is recorded only after the handle completes, so a load that throws
                // adds nothing to Unload.
                g.releases.Add(() => Addressables.Release(handle));

                // A null result is logged and still returned and passed to the callback, but not
                // counted in loaded.
                if (asset == null)
                {
                    Debug.LogError($"Failed to load {debugName} at \"{runtimeKey}\" in asset group {group}");
                }
                else
                {
                    g.loaded++;
                }

                onLoaded?.Invoke(asset);
                return asset;
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load {debugName} at \"{runtimeKey}\" in asset group {group}: {e.Message}");
                // Returns default, which is null for reference types, and skips the callback.
                return default;
            }
            finally
            {
                g.pending--;
            }
        }

        private Group GetGroup(BBAssetGroup group)
        {
            // A group's record is created on first use, so waiting on an unused group completes at
            // once with 0.
            if (!groups.TryGetValue(group, out Group g))
            {
                g = new Group();
                groups[group] = g;
            }

            return g;
        }
    }
}

// Stand-in for Unity Addressables: a catalog the host fills (address -> asset, with labels); every load completes on a later loop frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly List<(string address, object asset, string[] labels)> catalog = new List<(string, object, string[])>();

        public static void AddToCatalog(string address, object asset, params string[] labels) => catalog.Add((address, asset, labels));
        public static void ClearCatalog() => catalog.Clear();

        static List<T> Find<T>(object key)
        {
            var k = (key is AssetReference reference ? reference.RuntimeKey : key)?.ToString();
            return catalog.Where(e => e.address == k || e.labels.Contains(k)).Select(e => e.asset).OfType<T>().ToList();
        }

        static AsyncOperationHandle<T> Later<T>(Func<AsyncOp<T>, Action> work)
        {
            var op = new AsyncOp<T>();
            EngineLoop.Post(work(op));
            return new AsyncOperationHandle<T>(op);
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) => Later<TObject>(op => () =>
        {
            var found = Find<TObject>(key);
            if (found.Count > 0) op.Finish(found[0], null);
            else op.Finish(default, new InvalidKeyException(key, typeof(TObject)));
        });

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback) => Later<IList<TObject>>(op => () =>
        {
            var found = Find<TObject>(key);
            if (found.Count == 0)
            {
                op.Finish(null, new InvalidKeyException(key, typeof(TObject)));
                return;
            }
            if (callback != null) foreach (var asset in found) callback(asset);
            op.Finish(found, null);
        });

        /// <summary>
        /// activateOnLoad and priority are ignored, and the key goes to SceneManager as a scene
        /// name; Addressables looks the key up in its catalog.
        /// </summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            var op = new AsyncOp<SceneInstance>();
            SceneManager.LoadSceneAsync(key.ToString(), loadMode).completed += _ => op.Finish(new SceneInstance { Scene = SceneManager.GetActiveScene() }, null);
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        /// <summary>
        /// This only marks the handle invalid; Addressables also drops a reference and may unload
        /// the asset.
        /// </summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => handle.op.released = true;
        public static void Release(AsyncOperationHandle handle) => handle.op.released = true;
    }
}

// Stand-in for the vendor library Pritaza: asset bundles over the Addressables stand-in, read from the local bundle folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Pritaza
{
    public interface IAddressableBundle
    {
        // Every failure but OriginalCatalogMissmatch ends in "Failed"; callers show the name without it.
        enum Status
        {
            Success,
            ExceptionFailed,
            OriginalCatalogMissmatch,
            RequestEntryPointFailed,
        }
    }

    // The bundle of the game itself: the whole bundle folder (Addressables.RootFolder).
    public class AddressableBundleInternal : IAddressableBundle
    {
        private readonly string gameId;
        private readonly string entryPoint;

        public AddressableBundleInternal(string baseUrl, string gameId, string entryPoint)
        {
            this.gameId = gameId;
            this.entryPoint = entryPoint;
        }

        public void Initialize(Action<IAddressableBundle.Status, Action> callback)
        {
            AddressableBundles.Initialize($"{gameId} {entryPoint}", Addressables.RootFolder, callback, () => Initialize(callback));
        }

        public void Load<T>(string key, Action<LoadedResult<T>> callback) where T : UnityEngine.Object
        {
            AddressableBundles.Load(Addressables.RootFolder, key, callback);
        }

        public AsyncOperationHandle LoadDependencies(string[] keys)
        {
            return Addressables.DownloadDependenciesAsync(keys);
        }

        public AsyncOperationHandle<long> GetDependenciesSize(string[] keys)
        {
            return Addressables.GetDownloadSizeAsync(keys);
        }
    }

    // The bundle of one story: <bundle folder>/external/<assetId>/. A story with no folder there
    // still initializes, and each of its keys is then missing.
    public class AddressableBundleExternal : IAddressableBundle
    {
        private readonly string gameId;
        private readonly string assetId;
        private readonly string entryPoint;

        public AddressableBundleExternal(string baseUrl, string gameId, string assetId, string entryPoint, string catalogName, string label)
        {
            this.gameId = gameId;
            this.assetId = assetId;
            this.entryPoint = entryPoint;
        }

        private string Folder => Path.Combine(Addressables.RootFolder, "external", assetId);

        public void Initialize(Action<IAddressableBundle.Status, Action> callback)
        {
            AddressableBundles.Initialize($"{gameId}/{assetId} {entryPoint}", Addressables.RootFolder, callback, () => Initialize(callback));
        }

        public void Load<T>(string key, Action<LoadedResult<T>> callback) where T : UnityEngine.Object
        {
            AddressableBundles.Load(Folder, key, callback);
        }
    }

    internal static class AddressableBundles
    {
        // Reports on the next frame: Success when the bundle folder exists, else a failure with a retry.
        public static void Initialize(string name, string folder, Action<IAddressableBundle.Status, Action> callback, Action retry)
        {
            EngineLoop.Post(() =>
            {
                if (Directory.Exists(folder))
                {
                    Debug.Log($"bundle {name}: {folder}");
                    callback?.Invoke(IAddressableBundle.Status.Success, null);
                    return;
                }
                Debug.LogWarning($"bundle {name}: folder {folder} not found");
                callback?.Invoke(IAddressableBundle.Status.RequestEntryPointFailed, retry);
            });
        }

        // A key that is not there gives the callback null.
        public static void Load<T>(string folder, string key, Action<LoadedResult<T>> callback) where T : UnityEngine.Object
        {
            var handle = Addressables.LoadAssetAsync<T>(folder, key);
            handle.Completed += done =>
            {
                if (done.Status != AsyncOperationStatus.Succeeded)
                {
                    callback?.Invoke(null);
                    return;
                }
                var asset = new LoadedAsset<T>(new LoadedAsset<T>.LoadedComponent(new[] { done.Result }, new AsyncOperationHandle[] { done }));
                callback?.Invoke(new LoadedResult<T>(key, asset));
            };
        }
    }

    public class LoadedResult<T>
    {
        public LoadedResult(string name)
        {
            Name = name;
        }

        public LoadedResult(string name, LoadedAsset<T> data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; }
        // Null when nothing was loaded.
        public LoadedAsset<T> Data { get; }
        // How to load again after a failed download; a local folder has none.
        public Action Retry { get; }
    }

    public class LoadedAsset<T>
    {
        public class LoadedComponent
        {
            internal readonly T[] assets;
            internal readonly AsyncOperationHandle[] handles;

            public LoadedComponent(T[] assets, AsyncOperationHandle[] handles)
            {
                this.assets = assets;
                this.handles = handles;
            }
        }

        private readonly LoadedComponent component;
        private bool released;

        public LoadedAsset(LoadedComponent component)
        {
            this.component = component;
        }

        public IReadOnlyList<T> Result => component.assets;

        public void Release()
        {
            if (released) return;
            released = true;
            foreach (var handle in component.handles)
                handle.Release();
        }
    }

    // Hands each failed load (its name and how to retry it) to the game's handler.
    public class AddressablesFailedHandler
    {
        private readonly Action<string, Action> onFailed;

        public AddressablesFailedHandler(Action<string, Action> onFailed)
        {
            this.onFailed = onFailed;
        }

        public void AddFailed(string name, Action retry)
        {
            onFailed?.Invoke(name, retry);
        }
    }
}

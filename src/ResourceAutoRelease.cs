/*
 * Ties loaded assets to a GameObject's lifetime: Attach adds a private component holding a release
 * action, and when Unity destroys the object, OnDestroy releases each non-null asset.
 */
using System;
using UnityEngine;

public static class ResourceAutoRelease {
	private class ResourceAutoReleaseInternal : MonoBehaviour {
		private Action release;
		
		public void Setup<T>(params ILoadedAsset<T>[] loadedAsset) where T: UnityEngine.Object{
			release = () => {
				foreach (var asset in loadedAsset) {
					asset?.Release();
				}
			};
		}
		
		private void OnDestroy() {
			release?.Invoke();
		}
	}
	
	public static void Attach<T>(GameObject gameObject, params ILoadedAsset<T>[] loadedAsset) where T: UnityEngine.Object{
		var internalComponent = gameObject.AddComponent<ResourceAutoReleaseInternal>();
		internalComponent.Setup(loadedAsset);
	}
}

/*
 * Loads sprites, audio clips and UI prefabs by category path. It loads through the Addressables
 * bundle when one was supplied, and through Unity's Resources folder otherwise. Each public LoadX
 * method adds its folder prefix to the name and calls one of two private Load overloads. The
 * overload that takes a default path logs a warning, retries with the default, and throws only
 * when the default is missing too. Results reach the caller through callbacks; UI prefabs and
 * fallback assets come from Resources.LoadAsync and are wrapped in loaded-asset objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pritaza;

public class ResourceLoader
{
	private const string DefaultCG = "cg/default";
	private const string DefaultMiniCG = "minicg/default";
	private const string DefaultCollection = "gallery/default";
	private const string DefaultBanner = "banner/default";
	private const string DefaultStory = "story-thumbnail/default";
	private const string DefaultContinueStory = "story-thumbnail/default_continue";
	private const string DefaultChatBackground = "chat/background/default";
	private const string DefaultShop = "shop/default";

	private readonly Database database;
	private readonly AddressableBundleInternal addressableBundle;
	private readonly AddressableLoadFailHandle loadFailHandle;

	public ResourceLoader(AddressableBundleInternal addressableBundle, AddressableLoadFailHandle loadFailHandle, Database database)
	{
		this.addressableBundle = addressableBundle;
		this.loadFailHandle = loadFailHandle;
		this.database = database;
	}

	/// <summary>
	/// Leaves every field null, so Load and the two-path Load overload take the synchronous
	/// Resources branch, and GetDependenciesSize and LoadDependencies throw a
	/// NullReferenceException.
	/// </summary>
	public ResourceLoader()
	{
	}

	/// <summary>
	/// Passes only the first loaded object on to the callback, and null when the load result
	/// carries no data; a failed load that can be retried goes to the fail handle's dialog instead.
	/// </summary>
	private void LoadAddressables<T>(string targetResource, Action<T> actionCallback) where T : UnityEngine.Object
	{
		this.addressableBundle.Load<T>(targetResource, r => {
			loadFailHandle.Handle(r, data => actionCallback(data?.Result[0]));
		});
	}

	/// <summary>
	/// Loads asynchronously from Resources and hands back a one-element wrapper, or null when
	/// nothing was found at that path.
	/// </summary>
	public void LoadResources<T>(string targetResource, Action<ILoadedAsset<T>> actionCallback) where T : UnityEngine.Object
	{
		var op = Resources.LoadAsync<T>(targetResource);

		op.completed += (asyncOp) => {
			actionCallback(op.asset != null ? new ResourcesLoadedAsset<T>(new[] { (op.asset as T) }) : null);
		};
	}

	/// <summary>
	/// Looks under the AddressablesFallback folder. A missing asset and an asset of the wrong type
	/// both produce a LoadedResult that carries only the name. On success the asset is wrapped with
	/// an empty handle array, since there is no Addressables handle to release.
	/// </summary>
	public void LoadAssetFallback<T>(string name, Action<LoadedResult<T>> callback) where T : UnityEngine.Object
	{
		var request = Resources.LoadAsync<T>($"AddressablesFallback/{name}");

		request.completed += (asyncOp) => {
			if (request.asset == null) {
				callback?.Invoke(new LoadedResult<T>(name));
				return;
			}

			if (!(request.asset is T asset)) {
				callback?.Invoke(new LoadedResult<T>(name));
				return;
			}

			LoadedAsset<T> loadedAsset = new LoadedAsset<T>(new LoadedAsset<T>.LoadedComponent(
				new[] { asset },
				Array.Empty<UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle>()));
			callback?.Invoke(new LoadedResult<T>(name, loadedAsset));
		};
	}

	/// <summary>
	/// Load without a default: the Addressables branch throws when the asset is missing, while the
	/// Resources branch passes null straight to the callback.
	/// </summary>
	void Load<T>(string targetResource, Action<T> actionCallback) where T : UnityEngine.Object
	{
		if (this.addressableBundle == null)
		{
			LoadFromResource(targetResource, actionCallback);
			return;
		}
		
		LoadAddressables<T>(targetResource, (x) => {
			if (x != null)
			{
				actionCallback(x);
				return;
			}

			throw new Exception("resource " + targetResource + "(" + typeof(T).Name + ") not found");
		});
	}

	/// <summary>
	/// Example: LoadNovelCG("intro") first tries "cg/intro"; if that yields null it logs a warning,
	/// then tries "cg/default", and throws only if that is missing as well. Both branches follow
	/// the same target-then-default order.
	/// </summary>
	void Load<T>(string targetResource, string defaultResource, Action<T> actionCallback) where T : UnityEngine.Object
	{
		if (this.addressableBundle == null)
		{
			LoadFromResource<T>(targetResource, (x) => {
				if (x != null)
				{
					actionCallback(x);
					return;
				}

				Debug.LogWarningFormat("resource " + targetResource + "(" + typeof(T).Name + ") not found");

				LoadFromResource<T>(defaultResource, (y) => {
					if (y != null)
					{
						actionCallback(y);
						return;
					}
					throw new Exception("default resource " + defaultResource + "(" + typeof(T).Name + ") not found");
				});
			});
			return;
		}
		
		LoadAddressables<T>(targetResource, (x) => {
			if (x != null)
			{
				actionCallback(x);
				return;
			}

			Debug.LogWarningFormat("resource " + targetResource + "(" + typeof(T).Name + ") not found");

			LoadAddressables<T>(defaultResource, (y) => {
				if (y != null)
				{
					actionCallback(y);
					return;
				}
				throw new Exception("default resource " + defaultResource + "(" + typeof(T).Name + ") not found");
			});
		});
	}

	private void LoadFromResource<T>(string targetResource, Action<T> actionCallback) where T : UnityEngine.Object
	{
		// Synchronous load; Unity's object truth test treats a missing asset as false, so the
		// callback gets default(T), which is null.
		T obj = Resources.Load<T>(targetResource);
		if (obj) {
			actionCallback(obj);
		}
		else {
			actionCallback(default(T));
		}
	}

	public void LoadCollection(string name, Action<Sprite> callback)
	{
		Load<Sprite>("gallery/" + name, DefaultCollection, callback);
	}

	public void LoadSound(string name, Action<AudioClip> callback)
	{
		Load<AudioClip>("sound/" + name, callback);
	}

	public void LoadBGM(string name, Action<AudioClip> callback)
	{
		Load<AudioClip>("bgm/" + name, callback);
	}

	public void LoadNovelCG(string name, Action<Sprite> callback)
	{
		Load<Sprite>("cg/" + name, DefaultCG, callback);
	}

	public void LoadNovelImage(string name, Action<Sprite> callback)
	{
		Load<Sprite>("minicg/" + (name), DefaultMiniCG, callback);
	}

	public void LoadBanner(string name, Action<Sprite> callback)
	{
		Load<Sprite>("banner/" + name, DefaultBanner, callback);
	}

	public void LoadStoryThumbnail(string name, Action<Sprite> callback)
	{
		Load<Sprite>("story-thumbnail/" + name, DefaultStory, callback);
	}

	public void LoadContinueStoryThumbnail(string name, Action<Sprite> callback)
	{
		Load<Sprite>("story-thumbnail/" + name, DefaultContinueStory, callback);
	}

	public void LoadChatBackground(string name, Action<Sprite> callback)
	{
		Load<Sprite>("chat/background/" + name, DefaultChatBackground, callback);
	}

	public void LoadShop(string name, Action<Sprite> callback)
	{
		Load<Sprite>("shop/" + name, DefaultShop, callback);
	}

	public void LoadCurrency(string name, Action<Sprite> callback)
	{
		Load<Sprite>("currency/" + name, callback);
	}

	public void LoadAvatar(string name, Action<Sprite> callback)
	{
		Load<Sprite>("avatar/" + name, callback);
	}

	/// <summary>
	/// The enum member's name becomes the file name, so renaming a Language member changes which
	/// flag sprite is looked up.
	/// </summary>
	public void LoadFlag(Database.Language language, Action<Sprite> callback)
	{
		Load<Sprite>("flag/" + language.ToString(), callback);
	}

	public void LoadPromotionBanner(string name, Action<Sprite> callback)
	{
		Load<Sprite>("promotion/" + name, callback);
	}

	private void LoadUI(string name, Action<ILoadedAsset<GameObject>> callback)
	{
		LoadResources<GameObject>("ISP/Prefabs/" + name, callback);
	}

	/// <summary>
	/// Places a blocking screen before the async load and destroys it only after the caller's
	/// callback has run, so input stays blocked while the caller configures the new instance.
	/// </summary>
	public void LoadAndNewUI(string name, Action<GameObject> callback, Transform parent = null)
	{
		GameObject blockingScreen = Utility.CreateBlockingScreen();
		
		LoadUI(name, (loaded) => {
			if (loaded == null) {
				throw new Exception("ui resource missing : " + name);
			}

			// Without a parent the instance is created at the scene root.
			GameObject dialogBuilderObj = parent ? UnityEngine.Object.Instantiate(loaded.Result[0], parent) : UnityEngine.Object.Instantiate(loaded.Result[0]);
			// Hands the loaded asset to ResourceAutoRelease together with the instance, so the
			// loaded asset can be released through the instance.
			ResourceAutoRelease.Attach(dialogBuilderObj, loaded);
			callback?.Invoke(dialogBuilderObj);
			UnityEngine.Object.Destroy(blockingScreen);
		});
	}

	/// <summary>
	/// Both dependency methods forward straight to the bundle, so they need an instance built with
	/// the three-argument constructor.
	/// </summary>
	public UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<long> GetDependenciesSize(string[] key)
	{
		return this.addressableBundle.GetDependenciesSize(key);
	}

	public UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle LoadDependencies(string[] key)
	{
		return this.addressableBundle.LoadDependencies(key);
	}

	/// <summary>
	/// Adapter that exposes a Pritaza.LoadedAsset through ILoadedAsset, forwarding Result and
	/// Release unchanged.
	/// </summary>
	private class AddressablesLoadedAsset<T> : ILoadedAsset<T> where T : UnityEngine.Object
	{
		private readonly Pritaza.LoadedAsset<T> loadedAsset;

		public AddressablesLoadedAsset(Pritaza.LoadedAsset<T> loadedAsset)
		{
			this.loadedAsset = loadedAsset;
		}

		public IReadOnlyList<T> Result
		{
			get
			{
				return this.loadedAsset.Result;
			}
		}

		public void Release()
		{
			this.loadedAsset.Release();
		}
	}

	/// <summary>
	/// Wrapper for Resources loads; Release does nothing, because no Addressables handle is held.
	/// </summary>
	private class ResourcesLoadedAsset<T> : ILoadedAsset<T> where T : UnityEngine.Object
	{
		private readonly T[] result;

		public ResourcesLoadedAsset(T[] result)
		{
			this.result = result;
		}

		public IReadOnlyList<T> Result
		{
			get
			{
				return this.result;
			}
		}

		public void Release()
		{
		}
	}
}

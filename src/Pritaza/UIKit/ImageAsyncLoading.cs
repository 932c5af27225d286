/*
 * Shows an instance of a template as a child while the sibling ImageAsync is loading and destroys
 * it when loading ends, listening to ImageAsync's OnLoading and OnLoaded from Awake.
 */
using UnityEngine;

namespace Pritaza.UIKit
{
	[RequireComponent(typeof(ImageAsync))]
	[DisallowMultipleComponent]
	public class ImageAsyncLoading : MonoBehaviour
	{
		[SerializeField]
		private GameObject loadingShowTemplate;
		private GameObject loadingShow;

		protected void Awake()
		{
			var ima = base.gameObject.GetComponent<ImageAsync>();
			ima.OnLoading.AddListener(this.Loading);
			ima.OnLoaded.AddListener(this.Loaded);
		}

		private void Loading()
		{
			// At most one indicator exists, because a repeated OnLoading keeps the one already
			// shown.
			if (this.loadingShow)
				return;

			this.loadingShow = GameObject.Instantiate(this.loadingShowTemplate, base.gameObject.transform);
		}

		private void Loaded()
		{
			if (!this.loadingShow)
				return;

			Destroy(this.loadingShow);
			this.loadingShow = null;
		}
	}
}

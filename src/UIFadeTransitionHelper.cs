/*
 * Static helpers that end a UIFadeTransition either after its fade-out or at once. Both paths
 * leave the object hidden, opaque and at x 0, then run the callback.
 */
using UnityEngine;

public static class UIFadeTransitionHelper
{
	public static void FadeOut(UIFadeTransition fadeTransition, System.Action callback = null)
	{
		if (fadeTransition == null)
		{
			return;
		}
		fadeTransition.FadeOut(delegate
		{
			fadeTransition.gameObject.SetActive(value: false);
			var cg = fadeTransition.GetComponent<CanvasGroup>();
			// Alpha and x are reset so the next activation does not start transparent or offset.
			cg.alpha = 1.0f;
			fadeTransition.transform.localPosition = new Vector3(0, fadeTransition.transform.localPosition.y, fadeTransition.transform.localPosition.z);
			callback?.Invoke();
		});
	}

	public static void StopFade(UIFadeTransition fadeTransition, System.Action callback = null)
	{
		if (fadeTransition == null)
		{
			return;
		}
		fadeTransition.StopFade();
		fadeTransition.gameObject.SetActive(false);
		var cg = fadeTransition.GetComponent<CanvasGroup>();
		cg.alpha = 1.0f;
		fadeTransition.transform.localPosition = new Vector3(0, fadeTransition.transform.localPosition.y, fadeTransition.transform.localPosition.z);
		callback?.Invoke();
	}

	public static GameObject GetFadeImge(UIFadeTransition fadeTransition)
	{
		if (fadeTransition == null)
		{
			return null;
		}
		// Transform.Find with a plain name searches only direct children.
		return fadeTransition.transform.Find("Fade").gameObject;
	}
}

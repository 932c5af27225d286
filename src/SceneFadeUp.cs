/*
 * Runs Utility.FadeDownImage on its image when StartFade is called. It then destroys its own
 * object and calls the stored callback before the one passed in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SceneFadeUp : MonoBehaviour
{
	[SerializeField]
	private Image image;

	[SerializeField]
	private float fadeTime = 0.5f;

	private Action callback;

	public void SetCallback(Action action)
	{
		callback = action;
	}

	public void StartFade(Action callback = null)
	{
		StartCoroutine(Utility.FadeDownImage(image, fadeTime, delegate
		{
			// Destroy takes effect at the end of the frame, so both callbacks still run.
			UnityEngine.Object.Destroy(base.gameObject);
			this.callback?.Invoke();
			callback?.Invoke();
		}));
	}
}

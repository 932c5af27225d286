/*
 * Runs Utility.FadeUpImage on its image as soon as the component starts, then runs the stored
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SceneFadeDown : MonoBehaviour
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

	private void Start()
	{
		// The callback is read at this point, so SetCallback must run before Start.
		StartCoroutine(Utility.FadeUpImage(image, fadeTime, callback));
	}
}

/*
 * Splash sequence that fades the logos in and out one after another and leaves the last one on
 * screen. After the sequence, OnLoadCompleted is replaced so that calling it fades out the last
 * logo, fades in the loading canvas and then runs the given callback; before that, it only runs
 * the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILogo2 : MonoBehaviour
{
	private const float FadeTime = 0.5f;

	private const float Delay = 1f;

	[SerializeField]
	private Image[] logo;

	[SerializeField]
	private CanvasGroup fakeLoadingCanvas;

	public Action<Action> OnLoadCompleted { get; private set; }

	public event Action OnShowEnd;

	private void Awake()
	{
		if (logo == null)
		{
			return;
		}
		foreach (Image image in logo)
		{
			if (image)
			{
				image.gameObject.SetActive(false);
			}
		}
		OnLoadCompleted = delegate(Action callback)
		{
			callback?.Invoke();
		};
	}

	public void RunShowLogo()
	{
		if (logo != null)
		{
			StartCoroutine(Run());
		}
	}

	private IEnumerator Run()
	{
		// With no logos the sequence ends at once, and OnLoadCompleted keeps the default set in
		// Awake.
		if (logo.Length == 0)
		{
			this.OnShowEnd?.Invoke();
		}
		else
		{
			for (int i = 0; i < logo.Length; i++)
			{
				// Each logo takes 0.5 s to fade in and is held for 1 s, and the previous logo
				// first fades out over 0.5 s; two logos take about 3.5 s in total.
				if (i - 1 >= 0)
				{
					yield return HideLogo(i - 1);
				}
				if (i < logo.Length)
				{
					yield return ShowLogo(i);
				}
				OnLoadCompleted = delegate(Action callback)
				{
					StartCoroutine(HideLogo(logo.Length - 1, delegate
					{
						StartCoroutine(FadeInLoading(callback));
					}));
				};
				this.OnShowEnd?.Invoke();
			}
		}
	}

	private IEnumerator HideLogo(int index, Action onComplete = null)
	{
		float count = 0f;
		while (count < FadeTime)
		{
			count += Time.deltaTime;
			// Clamping makes the last frame reach exactly zero alpha; for example, at count 0.25
			// the alpha is 0.5.
			if (count > FadeTime)
			{
				count = FadeTime;
			}
			logo[index].color = new Color(logo[index].color.r, logo[index].color.g, logo[index].color.b, 1f - count / FadeTime);
			yield return new WaitForEndOfFrame();
		}
		logo[index].gameObject.SetActive(false);
		onComplete?.Invoke();
	}

	private IEnumerator ShowLogo(int index)
	{
		logo[index].gameObject.SetActive(true);
		float count = 0f;
		while (count < FadeTime)
		{
			count += Time.deltaTime;
			if (count > FadeTime)
			{
				count = FadeTime;
			}
			logo[index].color = new Color(logo[index].color.r, logo[index].color.g, logo[index].color.b, count / FadeTime);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(Delay);
	}

	public IEnumerator FadeInLoading(Action callback)
	{
		if (fakeLoadingCanvas == null)
		{
			// With no canvas, the callback is called immediately.
			callback?.Invoke();
			yield break;
		}
		fakeLoadingCanvas.gameObject.SetActive(true);
		float count = 0f;
		while (count < FadeTime)
		{
			count += Time.deltaTime;
			if (count > FadeTime)
			{
				count = FadeTime;
			}
			fakeLoadingCanvas.alpha = count / FadeTime;
			yield return new WaitForEndOfFrame();
		}
		callback?.Invoke();
	}
}

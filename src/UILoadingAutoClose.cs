/*
 * Shared auto-closing loading overlay: each New call adds a callback and returns a one-shot
 * closer, and the overlay closes only when every closer handed out in the current batch has been
 * called, then runs all the batch's callbacks. Once the visual is shown it stays up for at least
 * half a second, and a scene change resets the pending batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILoadingAutoClose : CloseUIEvent
{
	/// <summary>
	/// Wraps an action so that only the first Call runs it; later calls log an error and do
	/// nothing.
	/// </summary>
	private class CallOneTime
	{
		private Action action;

		public CallOneTime(Action action)
		{
			this.action = action;
		}

		public void Call()
		{
			if (action == null)
			{
				Debug.LogError("Already Called");
			}
			action?.Invoke();
			action = null;
		}
	}

	[SerializeField]
	private GameObject loadingObj;

	private const float delayDisplay = 0.1f;

	private const float showMinDuration = 0.5f;

	private Action close;

	private bool canClose;

	private Coroutine coroutine;

	private float time;

	private static readonly List<Action> callbackList = new List<Action>();

	private static int counter = 0;

	private static GameObject loading = null;

	private static bool init = false;

	public Action Callback { get; set; }

	private static void OnClose()
	{
		// Example: three New calls give a Count of 3; the first two closers raise counter to 1 and
		// then 2, and the third reaches 3 and closes the overlay.
		counter++;
		if (counter >= callbackList.Count)
		{
			// Callbacks are copied before the list is cleared, so the overlay can still run them
			// after a new batch has started.
			Action[] callback = new Action[callbackList.Count];
			callbackList.CopyTo(callback);
			callbackList.Clear();
			counter = 0;
			if (loading)
			{
				loading.GetComponent<UILoadingAutoClose>().Callback = delegate
				{
					foreach (Action action in callback)
					{
						action?.Invoke();
					}
				};
				loading.GetComponent<UILoadingAutoClose>().Close();
				loading = null;
			}
		}
	}

	private static void OnChangeScene()
	{
		counter = 0;
		callbackList.Clear();
	}

	public static Action New(Action callback = null)
	{
		return New("ISP/Prefabs/LoadingAutoClose", immediate: false, callback);
	}

	public static Action NewImmediate(Action callback = null)
	{
		return New("ISP/Prefabs/LoadingAutoClose", immediate: true, callback);
	}

	protected static Action New(string template, bool immediate, Action callback = null)
	{
		if (!init)
		{
			init = true;
			SceneManager.activeSceneChanged += delegate
			{
				OnChangeScene();
			};
		}
		// Only the first New of a batch instantiates the overlay; later calls just join the
		// pending list.
		if (callbackList.Count <= 0)
		{
			loading = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(template));
			loading.name = "Loading";
			loading.GetComponent<UILoadingAutoClose>().StartLoading(immediate);
		}
		callbackList.Add(callback);
		CallOneTime closer = new CallOneTime(OnClose);
		return delegate
		{
			closer.Call();
		};
	}

	public void Close()
	{
		if (DevConsole.IsDevMode)
		{
			Debug.Log($"wait time : {Time.realtimeSinceStartup - time}");
		}
		// Before the visual appears canClose is true, so the close is immediate; during the
		// minimum display time the close is stored and runs when that time ends.
		if (canClose)
		{
			RealClose();
		}
		else
		{
			close = RealClose;
		}
	}

	private void RealClose()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		Callback?.Invoke();
		DoClose();
	}

	private void Awake()
	{
		canClose = true;
		time = Time.realtimeSinceStartup;
		loadingObj.SetActive(value: false);
	}

	public void StartLoading(bool immediate)
	{
		if (immediate)
		{
			ShowLoading();
		}
		else
		{
			coroutine = StartCoroutine(Delay(0.1f, ShowLoading));
		}
	}

	private void ShowLoading()
	{
		canClose = false;
		loadingObj.SetActive(value: true);
		StartCoroutine(Delay(0.5f, delegate
		{
			canClose = true;
			close?.Invoke();
		}));
	}

	private IEnumerator Delay(float time, Action action)
	{
		yield return new WaitForSeconds(time);
		action?.Invoke();
	}
}

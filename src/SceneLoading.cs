/*
 * Drives the Loading scene. LoadScene stores the fade flags in statics and hands a
 * SceneLoadingState to the scene loader, and OnRecvState starts the work once that state arrives.
 * After unused assets unload, it either runs loading tasks one after another or waits on an async
 * operation. Both paths are wrapped in optional fade-up and fade-down screens before the final
 * callback. While tasks run, Update tracks the time since the last progress report and shows an
 * unstable-network message after 10 seconds.
 */
using System;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

public class SceneLoading : MonoBehaviour, ISceneStateReceiver<SceneLoadingState>
{
	public struct Param
	{
		public Action Callback;

		public bool FadeUp;

		public bool FadeDown;

		public Param(Action callback, bool faceUp = true, bool fadeDown = true)
		{
			Callback = callback;
			FadeUp = faceUp;
			FadeDown = fadeDown;
		}
	}

	[SerializeField]
	private UIWaiting _UIWaiting;

	private int taskPointer;

	private SceneFadeUp sceneFadeUp;

	private float elapseTime;

	private float lastCheckTime;

	private SceneLoadingState state;

	private bool countLoadTime = true;

	/// <summary>
	/// Static because they are set before the Loading scene exists and read in Awake. They keep
	/// their values until the next LoadScene.
	/// </summary>
	private static bool fadeUp = true;

	private static bool fadeDown = true;

	public static void LoadScene(Param param, params ILoadingTask[] loadingTasks)
	{
		SetupSceneParam(param);
		SceneLoader.LoadScene("Loading", new SceneLoadingState(param.Callback, loadingTasks));
	}

	public static void LoadScene(Param param, params LoadingTaskDelegate[] loadingTasks)
	{
		SetupSceneParam(param);
		SceneLoader.LoadScene("Loading", new SceneLoadingState(param.Callback, loadingTasks));
	}

	public static void LoadScene(Param param, bool useProgress, AsyncOperationHandle operationHandle)
	{
		SetupSceneParam(param);
		SceneLoader.LoadScene("Loading", new SceneLoadingState(param.Callback, useProgress, operationHandle));
	}

	private static void SetupSceneParam(Param param)
	{
		fadeUp = param.FadeUp;
		fadeDown = param.FadeDown;
	}

	public void OnRecvState(SceneLoadingState state)
	{
		this.state = state;
		SetupScene();
	}

	protected void Awake()
	{
		if (fadeUp)
		{
			sceneFadeUp = Utility.NewSceneFadeUp();
		}
		ResetTimeUse();
		countLoadTime = false;
	}

	private void Update()
	{
		CheckTimeUse();
	}

	private void SetupScene()
	{
		// Work starts only after Resources.UnloadUnusedAssets completes.
		Resources.UnloadUnusedAssets().completed += delegate
		{
			// The task path needs no progress-bar flag and a task array. The operation constructor
			// leaves LoadingTasks null, so it always takes the operation path.
			if (!state.UseProgressBar && state.LoadingTasks != null)
			{
				if (fadeUp && sceneFadeUp != null)
				{
					sceneFadeUp.SetCallback(ExecuteTask);
					sceneFadeUp.StartFade();
				}
				else
				{
					ExecuteTask();
				}
			}
			else if (fadeUp && sceneFadeUp != null)
			{
				sceneFadeUp.SetCallback(ExecuteOperation);
				sceneFadeUp.StartFade();
			}
			else
			{
				ExecuteOperation();
			}
		};
		if (_UIWaiting)
		{
			_UIWaiting.HideUnstableNetworkMessage();
		}
	}

	private void ExecuteTask()
	{
		if (_UIWaiting)
		{
			_UIWaiting.UpdateProgression(taskPointer, state.LoadingTasks.Length, 0f);
			_UIWaiting.HideUnstableNetworkMessage();
		}
		// taskPointer advances before each task runs, and each task's completion calls ExecuteTask
		// again, so tasks run strictly in order. With 3 tasks, progress reads 0/3, then 1/3 during
		// the first task, up to 3/3 at the end.
		if (taskPointer < state.LoadingTasks.Length)
		{
			countLoadTime = true;
			state.LoadingTasks[taskPointer++].ExecuteTask(this, delegate
			{
				ExecuteTask();
			}, delegate(float subProgress)
			{
				if (_UIWaiting)
				{
					_UIWaiting.UpdateProgression(taskPointer, state.LoadingTasks.Length, subProgress);
				}
				// Each progress report restarts the 10-second unstable-network timer.
				ResetTimeUse();
			});
			return;
		}
		// Reached after the last task, or at once for an empty array.
		if (_UIWaiting)
		{
			_UIWaiting.UpdateProgression(taskPointer, state.LoadingTasks.Length, 0f);
			_UIWaiting.UpdateLoadingStateMessage("Load completed");
		}
		// Stops the timer so no new unstable-network message is triggered after loading finishes.
		countLoadTime = false;
		ResetTimeUse();
		if (fadeDown)
		{
			Utility.NewSceneFadeDown(delegate
			{
				state.Callback?.Invoke();
			});
		}
		else
		{
			state.Callback?.Invoke();
		}
	}

	private void ExecuteOperation()
	{
		state.OperationHandle.Completed += delegate
		{
			if (fadeDown)
			{
				Utility.NewSceneFadeDown(delegate
				{
					state.Callback?.Invoke();
				});
			}
			else
			{
				state.Callback?.Invoke();
			}
		};
		// The waiting UI polls the handle's PercentComplete for its progress display.
		_UIWaiting.Setup(() => state.OperationHandle.PercentComplete);
	}

	private void CheckTimeUse()
	{
		if (!countLoadTime)
		{
			return;
		}
		elapseTime += Time.time - lastCheckTime;
		lastCheckTime = Time.time;
		// elapseTime adds up frame gaps since the last ResetTimeUse. Once it reaches 10 seconds,
		// the message is requested every frame until the next reset.
		if (elapseTime >= 10f && _UIWaiting)
		{
			_UIWaiting.ShowUnstableNetworkMessage();
		}
	}

	private void ResetTimeUse()
	{
		elapseTime = 0f;
		lastCheckTime = Time.time;
	}
}

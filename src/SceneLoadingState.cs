/*
 * Carries what the Loading scene needs: the final callback plus either a task list or an async
 * operation handle. Cleanup finishes at once.
 */
using System;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

public class SceneLoadingState : ISceneState
{
	public Action Callback { get; }

	public ILoadingTask[] LoadingTasks { get; }

	public AsyncOperationHandle OperationHandle { get; }

	public bool UseProgressBar { get; }

	void ISceneState.OnCleanup(Action callback)
	{
		callback?.Invoke();
	}

	public SceneLoadingState(Action callback, params ILoadingTask[] loadingTasks)
	{
		Callback = callback;
		LoadingTasks = loadingTasks;
	}

	public SceneLoadingState(Action callback, params LoadingTaskDelegate[] loadingTasks)
	{
		Callback = callback;
		// Each delegate is wrapped in a LoadingTaskAction, in the same order.
		LoadingTasks = (from x in loadingTasks
			select LoadingTaskAction.New(x)).ToList().ToArray();
	}

	/// <summary>
	/// LoadingTasks stays null here, which steers SceneLoading to the operation path.
	/// </summary>
	public SceneLoadingState(Action callback, bool useProgress, AsyncOperationHandle operationHandle)
	{
		Callback = callback;
		OperationHandle = operationHandle;
		UseProgressBar = useProgress;
	}
}

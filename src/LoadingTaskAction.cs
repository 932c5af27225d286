/*
 * Adapts a LoadingTaskDelegate into an ILoadingTask, passing the runner, completion and progress
 * callbacks through unchanged.
 */
using System;

public class LoadingTaskAction : ILoadingTask
{
	private readonly LoadingTaskDelegate taskDelegate;

	public static ILoadingTask New(LoadingTaskDelegate taskDelegate)
	{
		return new LoadingTaskAction(taskDelegate);
	}

	private LoadingTaskAction(LoadingTaskDelegate taskDelegate)
	{
		this.taskDelegate = taskDelegate;
	}

	public void ExecuteTask(UnityEngine.MonoBehaviour mono, Action completeCallback, Action<float> updateProgressCallback = null)
	{
		// With a null delegate nothing runs, so completeCallback is never called.
		taskDelegate?.Invoke(mono, completeCallback, updateProgressCallback);
	}
}

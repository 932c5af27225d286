/*
 * Loading task that waits a fixed number of seconds in a coroutine on the supplied MonoBehaviour,
 * then completes without reporting progress.
 */
using System.Collections;
using UnityEngine;

public class LoadingTaskDelay : ILoadingTask
{
	private readonly float time;

	public static ILoadingTask New(float time)
	{
		return new LoadingTaskDelay(time);
	}

	private LoadingTaskDelay(float time)
	{
		this.time = time;
	}

	public void ExecuteTask(UnityEngine.MonoBehaviour mono, System.Action completeCallback, System.Action<float> updateProgressCallback = null)
	{
		mono.StartCoroutine(Delay(completeCallback));
	}

	public IEnumerator Delay(System.Action callback)
	{
		// WaitForSeconds counts scaled time, so a zero Time.timeScale holds this task here.
		yield return new WaitForSeconds(time);
		callback?.Invoke();
	}
}

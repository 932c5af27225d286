/*
 * Defines a loading step run on a MonoBehaviour with a completion callback and optional progress;
 * the delegate matches ExecuteTask.
 */
using System;
using UnityEngine;

public interface ILoadingTask
{
    void ExecuteTask(MonoBehaviour mono, Action completeCallback, Action<float> updateProgressCallback = null);
}

public delegate void LoadingTaskDelegate(MonoBehaviour mono, Action completeCallback, Action<float> updateProgressCallback = null);

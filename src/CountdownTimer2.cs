/*
 * Runs any number of independent real-time countdowns on one component. Each countdown is keyed by
 * an id of type T, stored as its coroutine in a dictionary, and invokes a callback when it ends.
 * Starting an id replaces its running countdown, and destroying the object stops all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class CountdownTimer2<T> : CountdownTimer
{
    protected CountdownTimer2()
    { }

    private readonly Dictionary<T, Coroutine> coroutineDic = new Dictionary<T, Coroutine>();

    public void Cleanup()
    {
        Destroy(gameObject);
    }

    public void StartCountdown(T id, int seconds, Action callback)
    {
        // Cancelling first keeps the id unique, so the Add below does not throw when a countdown
        // for it is already running.
        CancelCountdown(id);
        var coroutine = StartCoroutine(Coundown(id, seconds, callback));
        coroutineDic.Add(id, coroutine);
    }

    public bool IsRunning(T id)
    {
        return coroutineDic.ContainsKey(id);
    }

    public void CancelCountdown(T id)
    {
        if (!coroutineDic.TryGetValue(id, out var coroutine)) return;

        StopCoroutine(coroutine);
        RemoveInDic(id);
    }

    private IEnumerator Coundown(T id, int seconds, Action callback)
    {

        // This is a realtime wait, so slowing or pausing through Time.timeScale does not stretch
        // the countdown.
        yield return new WaitForSecondsRealtime(seconds);

        // The id is removed before the callback, so the callback may start a new countdown with
        // the same id.
        RemoveInDic(id);

        callback?.Invoke();
    }

    private void RemoveInDic(T id)
    {
        coroutineDic.Remove(id);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}

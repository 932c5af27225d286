/*
 * Runs asynchronous load steps one at a time: each dequeued step gets a callback, and calling it
 * starts the next step or, once none remain, onComplete.
 */
using System;
using System.Collections.Generic;

public class LoadQueue
{
    readonly Queue<Action<Action>> actions;
    readonly Action onComplete;

    public LoadQueue(List<Action<Action>> actions, Action onComplete)
    {
        // Copying into a queue means later edits to the caller's list do not change this run.
        this.actions = new Queue<Action<Action>>(actions);
        this.onComplete = onComplete;
    }

    void OnActionComplete()
    {
        if (actions.Count == 0)
        {
            onComplete.Invoke();
            return;
        }

        DoLoadFirstQueue();
    }

    public void StartLoad()
    {
        if (actions.Count == 0)
        {
            onComplete?.Invoke();
            return;
        }

        DoLoadFirstQueue();
    }

    void DoLoadFirstQueue()
    {
        var firstAction = actions.Dequeue();
        firstAction.Invoke(OnActionComplete);
    }
}

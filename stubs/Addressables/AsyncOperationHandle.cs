// Stand-in for the Unity Addressables package: operation handles (UnityEngine.ResourceManagement.AsyncOperations).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    // The shared state behind handle copies; it completes on the frame loop.
    internal sealed class Operation
    {
        private readonly List<(Delegate key, Action run)> completed = new List<(Delegate, Action)>();

        public AsyncOperationStatus Status { get; private set; }
        public object Result { get; private set; }
        public bool IsDone => Status != AsyncOperationStatus.None;
        public bool Released { get; private set; }

        public void Complete(object result, AsyncOperationStatus status)
        {
            Result = result;
            Status = status;
            var handlers = completed.ToArray();
            completed.Clear();
            foreach (var handler in handlers)
                Run(handler.run);
        }

        public void AddCompleted(Delegate key, Action run)
        {
            if (key == null) return;
            // As in Unity, a handler added to a finished operation is called on the next frame.
            if (IsDone)
                EngineLoop.Post(() => Run(run));
            else
                completed.Add((key, run));
        }

        public void RemoveCompleted(Delegate key)
        {
            var index = completed.FindIndex(c => c.key == key);
            if (index >= 0) completed.RemoveAt(index);
        }

        public void Release()
        {
            if (Released)
            {
                Debug.LogError("Attempting to release an operation handle that was already released.");
                return;
            }
            // Nothing is unloaded here and there is no reference count; the operation is only
            // marked and its result dropped, whereas Addressables unloads the asset when its last
            // handle is released.
            Released = true;
            Result = null;
        }

        // The resource manager logs an exception thrown by a Completed handler and goes on.
        private static void Run(Action run)
        {
            try
            {
                run();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public struct AsyncOperationHandle
    {
        private readonly Operation op;

        internal AsyncOperationHandle(Operation op)
        {
            this.op = op;
        }

        private Operation Op => op ?? throw new Exception("Attempting to use an invalid operation handle");

        public event Action<AsyncOperationHandle> Completed
        {
            add
            {
                var self = this;
                Op.AddCompleted(value, () => value(self));
            }
            remove => Op.RemoveCompleted(value);
        }

        public AsyncOperationStatus Status => Op.Status;
        /// <summary>
        /// This stays 0 until the operation ends and then jumps to 1, where Addressables reports
        /// the progress in between.
        /// </summary>
        public float PercentComplete => Op.IsDone ? 1f : 0f;
        public object Result => Op.Result;
        public bool IsDone => Op.IsDone;

        public void Release() => Op.Release();
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly Operation op;

        internal AsyncOperationHandle(Operation op)
        {
            this.op = op;
        }

        private Operation Op => op ?? throw new Exception("Attempting to use an invalid operation handle");

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                var self = this;
                Op.AddCompleted(value, () => value(self));
            }
            remove => Op.RemoveCompleted(value);
        }

        public AsyncOperationStatus Status => Op.Status;
        public float PercentComplete => Op.IsDone ? 1f : 0f;
        public TObject Result => Op.Result is TObject result ? result : default;
        public bool IsDone => Op.IsDone;

        public void Release() => Op.Release();

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle(handle.op);
    }
}

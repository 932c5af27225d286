/*
 * Pairs a scene state that cleans up through a callback with a receiver that accepts that state.
 */
using System;

public interface ISceneState {
    void OnCleanup(Action callback);
}

public interface ISceneStateReceiver<T> where T : ISceneState {
    void OnRecvState(T state);
}

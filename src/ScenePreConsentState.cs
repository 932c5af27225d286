/*
 * Carries the dialog builder and the completion callback into the PreConsent scene.
 */
using UnityEngine;

public class ScenePreConsentState : ISceneState
{
    public struct StateParam
    {
        public DialogBuilder DialogBuilder;
        public System.Action OnComplete;
    }

    public DialogBuilder DialogBuilder { get; }
    public System.Action OnComplete { get; }

    public ScenePreConsentState(StateParam param)
    {
        DialogBuilder = param.DialogBuilder;
        OnComplete = param.OnComplete;
    }

    /// <summary>
    /// Calls back immediately, so SceneLoader goes on to the next queued load.
    /// </summary>
    public void OnCleanup(System.Action callback)
    {
        callback?.Invoke();
    }

}

/*
 * Shows the pre-consent screen once SceneLoader delivers its state: it fades in, sets the quit
 * action and gives the screen the state's OnComplete.
 */
using UnityEngine;

public class ScenePreConsent : MonoBehaviour, ISceneStateReceiver<ScenePreConsentState>
{
    /// <summary>
    /// Must be assigned a prefab that carries UIPreConsentScreen; without that component nothing is
    /// set up.
    /// </summary>
    [SerializeField] GameObject preConsentTemplate = null;

    public static void LoadScene(ScenePreConsentState.StateParam param)
    {
        SceneLoader.LoadScene<ScenePreConsentState>("PreConsent", new ScenePreConsentState(param));
    }

    private ScenePreConsentState state = null;
    private SceneFadeUp sceneFadeUp = null;

    public void OnRecvState(ScenePreConsentState state)
    {
        this.state = state;
        SetupScene();
    }

    protected void Awake()
    {
        sceneFadeUp = Utility.NewSceneFadeUp();
    }

    private void SetupScene()
    {
        if (sceneFadeUp != null)
        {
            sceneFadeUp.StartFade();
        }
        Utility.SetQuitGameAction(state.DialogBuilder);

        UIPreConsentScreen ui = Instantiate(preConsentTemplate).GetComponent<UIPreConsentScreen>();
        if (ui != null)
        {
            ui.Setup(state.OnComplete);
        }
    }

}

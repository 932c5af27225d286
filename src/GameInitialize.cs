using System;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Start object of the first scene: starts the reader app (Game) or the story tool (EditorController)
/// on its own object, which lives across scene loads.
/// </summary>
public class GameInitialize : MonoBehaviour
{
    [SerializeField]
    private AudioMixer audioMixer;

    /// <summary>
    /// A cooldown of 60 seconds between two interstitial ads.
    /// </summary>
    private const int InterstitialAdsCooldownSecond = 60;

    public void InitializeGame(string inviteReferralCode = "")
    {
        DontDestroyOnLoad(gameObject);
        TutorialDatabase.LoadData();
        gameObject.AddComponent<ABTestController>();
        Game game = gameObject.AddComponent<Game>();
        game.Initialize();
        game.SetupSoundSystem(audioMixer);
        foreach (RewardAds.AdsChannel channel in Enum.GetValues(typeof(RewardAds.AdsChannel)))
        {
            RewardAds.Setup(channel, new Pritaza.Ads.RewardAds());
        }
        InterstitialAdsUtility.Setup(game.interstitialAds, InterstitialAdsCooldownSecond);
        Pritaza.Ads.AppOpenAdController.New(game.interstitialAds, () =>
        {
            DateTime? noAdsTimer = game.GetGameState().GetNoAdsTimer();
            return noAdsTimer == null || noAdsTimer.Value.Ticks <= 0;
        });
        ScenePreConsent.LoadScene(new ScenePreConsentState.StateParam
        {
            DialogBuilder = game.GetDialogBuilder(),
            OnComplete = () => game.StartGame(inviteReferralCode),
        });
    }

    public void InitializeEditor()
    {
        DontDestroyOnLoad(gameObject);
        TutorialDatabase.LoadData();
        EditorController editor = gameObject.AddComponent<EditorController>();
        editor.Initialize();
        editor.SetupSoundSystem(audioMixer);
        editor.LoadEditorScene();
    }
}

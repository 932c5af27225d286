/*
 * Shows an interstitial ad each time the app returns to the foreground, unless ads are switched
 * off or the active scene is on an excluded list. New builds a persistent GameObject that holds
 * the controller and its ad source. Awake subscribes to app-state changes and OnDestroy
 * unsubscribes, so the handler lives exactly as long as the object.
 */
using System.Linq;

using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace Pritaza.Ads
{
    public class AppOpenAdController : MonoBehaviour
    {
        InterstitialAds _Ads;
        Func<bool> _IsEnable;

        public static AppOpenAdController New(InterstitialAds ads, Func<bool> isAdEnable)
        {
            GameObject obj = new GameObject("DML_APP_OPEN_AD");

            // AddComponent runs Awake at once, so the subscription exists before _Ads and
            // _IsEnable are assigned.
            var controller = obj.AddComponent<AppOpenAdController>();
            controller._Ads = ads;
            controller._IsEnable = isAdEnable;

            // Keeps the controller, and its subscription, alive across scene loads.
            DontDestroyOnLoad(obj);

            return controller;
        }

        private void Awake()
        {
            AppStateEventNotifier.AppStateChanged += OnAppStateChanged;
        }

        private void OnDestroy()
        {
            AppStateEventNotifier.AppStateChanged -= OnAppStateChanged;
        }

        private void OnAppStateChanged(GoogleMobileAds.Common.AppState state)
        {
            Debug.Log("App State changed to : " + state);

            if (_Ads == null) {
                Debug.LogWarning("app open ad is null");
                return;
            }

            // A null predicate counts as enabled, so only an explicit false suppresses the ad.
            if (!(_IsEnable?.Invoke() ?? true)) {
                return;
            }

            string sceneName = SceneManager.GetActiveScene().name;
            // Background and other states are ignored, and the scene check uses whichever scene is
            // active when the app resumes.
            if (state == GoogleMobileAds.Common.AppState.Foreground && !global::Const.SCENE_NOT_SHOW_OPEN_ADS.Contains(sceneName)) {
                _Ads.ShowInterstitialAds(new ShowAdsCallback {
                    OnOpenAd = () => {
                        Debug.Log("Appopen ads open");
                    },
                    OnCloseAd = () => {
                        Debug.Log("Appopen ads close");
                    },
                    OnEarnReward = () => {
                        Debug.Log("<color=green>AppOpen-ads Complete</color>");
                    },
                    OnSkipReward = () => {
                        Debug.Log("<color=green>AppOpen-ads Skipped</color>");
                    },
                    OnShowFailed = (message) => {
                        Debug.LogWarning("AppOpen-ads show failed: " + message);
                    },
                });
            }
        }
    }
}

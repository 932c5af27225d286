/*
 * Shows debug server details and an ads regeneration countdown in UI Text. A single instance is
 * reached through Instance, which reuses the first one in the scene or creates one. SetupTimer
 * builds the countdown on its first call and only updates it afterwards, while UpdateServer writes
 * the server, channel and bundle entry points into the Text on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
using UnityEngine.Events;

[DisallowMultipleComponent]
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class TextGameServer : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text adsRegenText;
    [SerializeField]
    private UnityEngine.UI.Text adsCountText;
    [SerializeField]
    private CountdownTimerUI adsTimer;
    /// <summary>
    /// Records that the countdown is already configured, so later SetupTimer calls don't add
    /// another empty-time listener.
    /// </summary>
    bool isAdsTimerSet = false;
    private static TextGameServer instance;

    /// <summary>
    /// Lazily resolves the instance. When none exists it creates a "ServerInfo" object, and
    /// RequireComponent makes Unity add a Text along with it. That created object has no serialized
    /// references, so its ads fields stay null.
    /// </summary>
    public static TextGameServer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindFirstObjectByType<TextGameServer>();
                if (instance == null)
                {
                    GameObject obj = new GameObject("ServerInfo");
                    instance = obj.AddComponent<TextGameServer>();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Without an assigned adsTimer, only the count text changes. The first call with a timer sets
    /// up a digital countdown writing into adsRegenText, and later calls just pass the new time.
    /// </summary>
    public void SetupTimer( int adsCurrent, int adsMax, DateTime? time)
    {
        if ( this.adsTimer != null)
        {
            if (isAdsTimerSet)
            {
                adsTimer.UpdateTimerUI(time);
            }
            else
            {
                this.adsTimer.SetupTimer(CountdownTimerUI.TimerType.Digital3, time, this.adsRegenText, timeOutText: "", descTime: "Test ads regen:");
                this.adsTimer.OnTimeEmpty.AddListener(() =>
                {
                    // Blanks the regen label when the countdown runs out.
                    adsRegenText.text = "";
                });
                isAdsTimerSet = true;
            }
        }

        // Unity's implicit bool check is false for a missing or destroyed Text.
        if (this.adsCountText)
        {
            // Formats the count as "(current/max)"; for example, 2 of 5 gives "(2/5)".
            this.adsCountText.text = string.Format("({0}/{1})", adsCurrent, adsMax);
        }
    }

    public void SetActiveAdsTimer(bool active)
    {
        if(this.adsCountText != null) this.adsCountText.gameObject.SetActive(active);
        if (this.adsRegenText != null) this.adsRegenText.gameObject.SetActive(active);
    }

    public void UpdateServer(string server, int channel)
    {
        // RequireComponent ensures this Text exists on the same object.
        var gameServer = base.gameObject.GetComponent<UnityEngine.UI.Text>();

        // Do NOT show in production channel
        if (channel == 3) {
            gameServer.text = "";
            return;
        }

        var builder = new StringBuilder();
        // Builds three lines: server and channel, then the main and external bundle entry points.
        builder.Append(string.Format("Server: {0} Channel : {1}", server, channel));
        builder.Append("\nBundle: " + BundleEntryPoint.entryPoint.GetEntryPoint());
        builder.Append("\nExternal Bundle: " + ExternalBundleEntryPoint.entryPoint.GetEntryPoint());

        gameServer.text = builder.ToString();
    }
}

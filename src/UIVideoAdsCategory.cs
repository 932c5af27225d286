/*
 * Category panel for video ads: Setup writes the title and lets the caller fill the item
 * container, and the other methods update the token and timer labels and show or hide the banner
 * and product viewport. Each method checks its reference before use, so any field may be left
 * unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIVideoAdsCategory : MonoBehaviour
{
    [SerializeField] GameObject container = null;
    [SerializeField] Text title = null;
    [SerializeField] Text adsToken = null;
    [SerializeField] Text timer;
    
    [SerializeField] UIVideoAdsButton adsVideoBanner = null; 
    [SerializeField] GameObject productViewport = null;

    // NOTE : Hardcode for getting unique banner that used in this category
    public UIVideoAdsButton GetAdsVideoBanner()
    {
        return adsVideoBanner;
    }

    public void Setup(string title, Action<GameObject> callback)
    {
        if (this.title != null)
        {
            this.title.text = title;
        }

        // Generate items
        if (this.container != null && callback != null)
        {
            // The callback receives the container and creates the items itself; nothing runs if
            // the container or the callback is missing.
            callback.Invoke(this.container);
        }
    }

    public void UpdateAdsToken(string adsToken)
    {
        if (this.adsToken != null)
        {
            this.adsToken.text = adsToken;
        }
    }

    public void SetTimerText(string timer)
    {
        if (this.timer != null)
        {
            this.timer.text = timer;
        }
    }

    public Text GetTimerText()
    {
        return timer;
    }

    public void SetActiveAdsBanner(bool active)
    {
        if (adsVideoBanner != null)
        {
            adsVideoBanner.gameObject.SetActive(active);
        }
    }

    public void SetActiveProductViewport(bool active)
    {
        if (productViewport != null)
        {
            productViewport.SetActive(active);
        }
    }
}

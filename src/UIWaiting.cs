/*
 * Loading screen: shows an asset-loading bar with a percent label that follows the fill, a step
 * caption, and a toggle for an unstable-network notice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIWaiting : MonoBehaviour
{
    [SerializeField] UIText _loadingStateText;

    [SerializeField] Slider _ProgressBar;
    [SerializeField] UIText _loadingPercentText;

    [SerializeField] UIText _unstableNetworkMessage;

    Func<float> GetProgress;

    public void Setup(Func<float> GetProgress)
    {
        this.GetProgress = GetProgress;
        _ProgressBar.transform.parent.gameObject.SetActive(true);
    }

    public void UpdateProgression(int current, int max, float subProgress = 0)
    {         
        _ProgressBar.gameObject.SetActive(true);
        subProgress = Mathf.Clamp01(subProgress);

        var currentToCal = current;

        // When a step is partly done, current is taken to include it, so one is subtracted and the
        // step's fraction is added instead. Example: current 3, max 5 and subProgress 0.4 give 2/5
        // + 0.4 × 1/5 = 0.48, shown as "48.00%"; subProgress 0 or 1 gives 3/5 = 0.6.
        currentToCal -= (subProgress > 0 && subProgress < 1) ? 1 : 0;
		
        var possesingProgress = (float)currentToCal / max;
        var segmentStep = 1f / max;
        var newProgress = subProgress < 1f ? subProgress * segmentStep : 0;
		newProgress += possesingProgress;

        var percentage = Mathf.Clamp(newProgress * 100, 0, 100);

        if (_ProgressBar)
        {
            _ProgressBar.value = newProgress;
        }

        if (_loadingPercentText)
        {
            _loadingPercentText.text = $"{percentage:00.00}%";
            var rect = _loadingPercentText.GetComponent<RectTransform>();
            if (rect)
            {
                // Setting pivot x to the fill fraction shifts the label relative to its anchor as
                // progress grows.
                rect.pivot = new Vector2(newProgress, 0);
            }
        }
        
        UpdateLoadingStateMessage($"Loading Assets ({current}/{max})");
    }

    public void UpdateLoadingStateMessage(string msg)
    {
        if (_loadingStateText)
        {
            _loadingStateText.text = msg;
        }
    }

    public void ShowUnstableNetworkMessage()
    {
        SetActiveUnstableNetworkMessage(true);
    }
    
    public void HideUnstableNetworkMessage()
    {
        SetActiveUnstableNetworkMessage(false);   
    }
    
    private void SetActiveUnstableNetworkMessage(bool value)
    {
        // SetActive is called only when the state changes.
        if(_unstableNetworkMessage && _unstableNetworkMessage.gameObject.activeSelf != value) 
            _unstableNetworkMessage.gameObject.SetActive(value);
    }
}

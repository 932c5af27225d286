/*
 * Renders a reading-pass progress bar with reward markers spaced along it and a countdown that
 * hides the panel when it runs out. Setup records the start time and the server's remaining
 * seconds, builds the reward markers, and then sets the bar value. Each marker registers a handler
 * on _onUpdate, and UpdateBarValue invokes it with the rounded value so each marker's active state
 * follows the bar. The slider is enabled only while a value is written, and LateUpdate turns it
 * off again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIReaderPassProgress : MonoBehaviour
{
    int _currentProgress;

    [SerializeField] UIAssetLoading _backgroundLoader;
    [SerializeField] UIText _title;
    [SerializeField] Slider _progressBar;
    [SerializeField] UIText _timeLeftText;
    [SerializeField] UIReaderPassReward _rewardTemplate;
    [SerializeField] Transform _rewardParent;
    /// <summary>
    /// Collects one handler per reward marker created in SetupReward.
    /// </summary>
    Action<float> _onUpdate;

    float startTime;
    /// <summary>
    /// Remaining seconds as received from the server, counted down from startTime using Time.time.
    /// </summary>
    float recvTimeLeft;
    void Update()
    {
        UpdateTimeLeftText();
    }

    void LateUpdate()
    {
        if (_progressBar && _progressBar.enabled)
        {
            // UpdateBarValue turns the Slider on only to write a value, and this turns it back off
            // in the same frame.
            _progressBar.enabled = false;
        }
    }

    public void Setup(
        Action<Action<Sprite>> backgrounLoader,
        ReaderPassProgress progress)
    {
        if (_backgroundLoader)
        {
            _backgroundLoader.LoadImage(backgrounLoader);
        }

        startTime = Time.time;

        _currentProgress = (int)progress.progress;
        _progressBar.maxValue = (int)progress.max;
        recvTimeLeft = (float)progress.time_left;

        if (_title)
        {
            _title.text = progress.title;
        }

        // Markers are built before the final UpdateBarValue, which re-runs every handler with the
        // real progress so each marker's active flag is checked against that value.
        SetupReward(progress.rewards);
        UpdateBarValue((int)progress.progress);
    }

    public void SetupReward(ReaderPassReward[] progressRewards)
    {
        ClearOldChild();

        var width = _rewardParent.GetComponent<RectTransform>().rect.width;
        // Markers are spread evenly across the parent, e.g. a width of 600 with 3 rewards puts
        // them at -100, 100 and 300, so the last one sits at the right edge.
        var space = width / progressRewards.Length;
        var halfWidth = -width / 2f;

        int i = 1;
        foreach (var reward in progressRewards)
        {
            _progressBar.value = (float)reward.required;
            if (!_rewardTemplate)
                return;

            var rewardObj = Instantiate(_rewardTemplate, _rewardParent);
            rewardObj.Setup(_currentProgress >= (int)reward.required, (int)reward.required, (int)reward.reward_id, (int)reward.quantity);

            var rect = rewardObj.gameObject.GetComponent<RectTransform>();

            UpdateBarValue((float)reward.required);

            // Forces a canvas layout pass after the bar value changes and before this marker is
            // positioned.
            Canvas.ForceUpdateCanvases();

            if (rect)
            {
                rect.anchoredPosition = new Vector2(halfWidth + (space * i), 0);
            }

            _onUpdate += (val) =>
            {
                rewardObj.UpdateActived(val >= (float)reward.required);
            };

            i++;
        }
    }

    void UpdateBarValue(float value)
    {
        if (!_progressBar)
            return;

        _progressBar.enabled = true;

        // A value of 4.6 rounds to 5 and the bar gets 5.15, while 0 stays exactly 0. The handlers
        // and _currentProgress get the rounded integer.
        var roundVal = Mathf.RoundToInt(value);

        _progressBar.value = roundVal + (roundVal == 0 ? 0 : 0.15f);
        _onUpdate?.Invoke(roundVal);
        _currentProgress = roundVal;
    }

    void UpdateTimeLeftText()
    {
        // For example, 3600 received seconds with 10.5 s elapsed leaves 3589.5, which is floored
        // to 3589 for display.
        var timeLeft = recvTimeLeft - (Time.time - startTime);
        if (timeLeft <= 0)
        {
            // Deactivating stops further Update calls, although the text is still written once
            // below this frame.
            this.gameObject.SetActive(false);
        }

        var timeLeftStr = Utility.ConvertSecondsToTimeString(Mathf.FloorToInt(timeLeft));

        if (_timeLeftText)
        {
            _timeLeftText.text = timeLeftStr;
        }
    }

    void ClearOldChild()
    {
        if (!_rewardParent)
            return;

        int maxLoop = 0;
        // The loop always removes child 0, and the cap of the original count plus 10 bounds the
        // loop if a child does not go away.
        int loopCap = _rewardParent.childCount + 10;
        while (_rewardParent.childCount > 0 && maxLoop < loopCap)
        {
            var detectedObj = _rewardParent.GetChild(0);
            if (!detectedObj)
                break;
            DestroyImmediate(detectedObj.gameObject);
            maxLoop++;
        }
    }

    public struct ProgressRewardData
    {
        public int valueRequire;
        public int imageIndex;
        public int quantity;
    }
}

/*
 * Animates the font size of an attached legacy Text or TextMeshPro text from its starting size to
 * targetSize over animationTime seconds. It can then play back to the starting size and can
 * repeat. Awake records the starting size from whichever component it finds first, and each
 * OnEnable starts a new run of the coroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResizeTextAnimation : MonoBehaviour
{
    private Text text;
    private TMP_Text textTMP;
    [SerializeField] private float targetSize;
    [SerializeField] private float animationTime = 0.5f;
    [SerializeField] private bool playBackwardAfterReachTargetSize = true;
    [SerializeField] private bool loop;
    
    private float defaultSize;

    private void Awake()
    {
        if (TryGetComponent(out text))
        {
            // When both components are present, legacy Text wins and textTMP stays unset.
            defaultSize = text.fontSize;
            return;
        }
        if (TryGetComponent(out textTMP))
        {
            defaultSize = textTMP.fontSize;
            return;
        }
    }

    private void OnEnable()
    {
        StartResizeAnimation();
    }

    private void StartResizeAnimation()
    {
        StartCoroutine(DoAnimation());
    }

    private IEnumerator DoAnimation()
    {
        // Without either text component there is nothing to resize, so the coroutine ends at once.
        if (!text && !textTMP) yield break;
        
        var endTime = Time.time + animationTime;
        // This always equals animationTime and serves as the divisor for the progress value p.
        var diffTime = endTime - Time.time;
        var diffSize = targetSize - defaultSize;
        while (Time.time < endTime)
        {
            // p rises from 0 toward 1. With a default size of 20, a target of 30 and animationTime
            // 0.5, p is 0.5 at 0.25 s, giving size 25.
            var p = 1 - (endTime - Time.time) / diffTime;
            var newSize = (defaultSize + (diffSize * p));
            SetTextSize(newSize);
            // Each step waits for the fixed update, so sizes change at the fixed timestep rather
            // than every frame.
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForFixedUpdate();
        if (playBackwardAfterReachTargetSize)
        {
            endTime = Time.time + animationTime;
            while (Time.time < endTime)
            {
                var p = 1 - (endTime - Time.time) / diffTime;
                // Mirrors the forward pass, so the size moves from targetSize back toward
                // defaultSize as p rises.
                var newSize = (defaultSize + (diffSize - (diffSize * p)));
                SetTextSize(newSize);
                yield return new WaitForFixedUpdate();
            }
        }

        if (loop)
        {
            // Without the backward pass, each loop jumps straight from targetSize back to
            // defaultSize when the next run starts.
            StartResizeAnimation();
        }
    }

    private void SetTextSize(float newSize)
    {
        if (text)
        {
            // Legacy Text takes whole-number sizes, so for example 24.6 rounds to 25.
            text.fontSize = Mathf.RoundToInt(newSize);
            return;
        }
        if (textTMP)
        {
            // TextMeshPro accepts fractional sizes, so the value is used as is.
            textTMP.fontSize = newSize;
        }
    }
}

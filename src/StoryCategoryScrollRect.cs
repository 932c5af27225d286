/*
 * For one specific category name, logs analytics when the horizontal scroll position crosses 20%,
 * 50% and 100% of its range. It sends EventSlideLeft when passing a threshold upward and
 * EventSlideRight when moving back below it. Any other name, or a missing ScrollRect, adds no
 * listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StoryCategoryScrollRect : MonoBehaviour
{
    [SerializeField] private ScrollRect scroll;
    /// <summary>
    /// These flags record which thresholds are currently passed, so each crossing is logged once.
    /// </summary>
    private bool isScroll20 = false;
    private bool isScroll50 = false;
    private bool isScroll100 = false;
    private float current = 0;

    public void Setup(string categoryName)
    {
        if (!categoryName.Equals("แนะนำ") || scroll == null) return;

        scroll.onValueChanged.AddListener(newVal =>
        {
            var x = newVal.x;

            //log slide "left" event at 20%, 50%, 100%
            #region LEFT
            if (current < 0.20f && x >= 0.20f && !isScroll20)
            {
                isScroll20 = true;
                GameFirebase.EventSlideLeft(20);
            }
            else if (current >= 0.20f && x < 0.20f && isScroll20)
            {
                isScroll20 = false;
                GameFirebase.EventSlideRight(20);
            }

            if (current < 0.50f && x >= 0.50f && !isScroll50)
            {
                isScroll50 = true;
                GameFirebase.EventSlideLeft(50);
            }
            else if (current >= 0.50f && x < 0.50f && isScroll50)
            {
                isScroll50 = false;
                GameFirebase.EventSlideRight(50);
            }

            if (current < 1f && x >= 1f && !isScroll100)
            {
                isScroll100 = true;
                GameFirebase.EventSlideLeft(100);
            }
            else if (current >= 1f && x < 1f && isScroll100)
            {
                isScroll100 = false;
                GameFirebase.EventSlideRight(100);
            }
            #endregion

            // Keeps the last position for the next change. For example, a jump from 0.1 to 0.6
            // logs both 20 and 50 in a single call.
            current = x;
        });
    }
}

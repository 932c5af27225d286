/*
 * Shows a titled product row, lets the caller fill its container, and reports analytics when the
 * horizontal scroll passes 20%, 50% and 100% of its range. Each threshold reports once per upward
 * crossing and is re-armed only after scrolling back below it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIProductCategory : MonoBehaviour
{
    [SerializeField] private GameObject container;
    [SerializeField] private Text title;
    [SerializeField] private ScrollRect scroll;

    private bool isScroll20 = false;
    private bool isScroll50 = false;
    private bool isScroll100 = false;

    /// <summary>
    /// Horizontal normalized position from the previous scroll event; starts at 0.
    /// </summary>
    private float current;

    public void Setup(string title, Action<GameObject> callback, string category)
    {
        if (this.title != null)
        {
            this.title.text = title;
        }

        if (container != null && callback != null)
        {
            callback.Invoke(container);
        }

        if (scroll != null)
        {
            scroll.onValueChanged.AddListener((newVal) =>
            {
                // Only the horizontal normalized position is tracked: 0 is the left end and 1 the
                // right end.
                float value = newVal.x;

                // The three checks are independent, so a jump from 0.1 to 0.6 in a single event
                // reports both 20 and 50.
                if (current < 0.2f && value >= 0.2f && !isScroll20)
                {
                    isScroll20 = true;
                    GameFirebase.ShopSlideLeft(category, 20);
                }
                else if (current >= 0.2f && value < 0.2f && isScroll20)
                {
                    isScroll20 = false;
                }

                if (current < 0.5f && value >= 0.5f && !isScroll50)
                {
                    isScroll50 = true;
                    GameFirebase.ShopSlideLeft(category, 50);
                }
                else if (current >= 0.5f && value < 0.5f && isScroll50)
                {
                    isScroll50 = false;
                }

                if (current < 1f && value >= 1f && !isScroll100)
                {
                    isScroll100 = true;
                    GameFirebase.ShopSlideLeft(category, 100);
                }
                else if (current >= 1f && value < 1f && isScroll100)
                {
                    isScroll100 = false;
                }

                current = value;
            });
        }
    }
}

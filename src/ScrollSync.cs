/*
 * Hands scroll state between two ScrollRects. Enabling copies horizontal position and velocity
 * from scrollRect2 to scrollRect1, and disabling copies them back; the source is then stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSync : MonoBehaviour
{
    public ScrollRect scrollRect1, scrollRect2;

    void OnEnable()
    {
        Sync(scrollRect2, scrollRect1);
    }

    void OnDisable()
    {
        Sync(scrollRect1, scrollRect2);
    }

    void Sync(ScrollRect baseScroll, ScrollRect targetScroll)
    {
        if (baseScroll && targetScroll)
        {
            // Layouts are rebuilt first so the target's content size is current before its
            // normalized position is set.
            Canvas.ForceUpdateCanvases();
            if (targetScroll.content)
                LayoutRebuilder.ForceRebuildLayoutImmediate(targetScroll.content);
            targetScroll.horizontalNormalizedPosition = baseScroll.horizontalNormalizedPosition;
            targetScroll.velocity = baseScroll.velocity;
            baseScroll.StopMovement();
        }
    }
}

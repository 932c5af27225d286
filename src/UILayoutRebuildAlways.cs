/*
 * Forces a layout rebuild of this RectTransform and of every active RectTransform beneath it, at
 * most once every delay seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILayoutRebuildAlways : MonoBehaviour
{
    [SerializeField] private float delay = 5;

    private float lastActivate;

    private void Update()
    {
        // With delay 5 and lastActivate starting at 0, the first rebuild happens on the first
        // frame where Time.time is at least 5. That time is measured from game start, not from
        // when this object was enabled, and rebuilds then repeat every 5 seconds.
        if(lastActivate + delay > Time.time)
        {
            return;
        }

        lastActivate = Time.time;

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

        // GetComponentsInChildren includes this object's own RectTransform and skips inactive
        // children by default, so the root is rebuilt again in this loop.
        var layours = GetComponentsInChildren<RectTransform>();

        foreach(var layout in layours)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(layout);
        }
    }
}

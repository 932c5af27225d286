/*
 * Shrinks a RectTransform at startup so that its top edge, bottom edge or both clear the screen's
 * safe-area insets, converting those pixel insets into canvas units.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIShrink : MonoBehaviour
{
    [SerializeField] private bool top;
    [SerializeField] private bool bottom;

    private bool initOffset;
    private float offsetMaxY;
    private float offsetMinY;

    private void Start()
    {
        // If neither flag is set, the rect is left untouched.
        if (!top && !bottom) { return; }

        var canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        // Canvas units per screen pixel: a 1920-unit canvas on a 2400-pixel screen gives 0.8, so a
        // 100-pixel top inset becomes 80 units.
        float refRatio = canvas.rect.height / Screen.height;

        var thisTransform = GetComponent<RectTransform>();

        var safeAreaRect = SafeArea.GetSafeArea();
        // The safe area's origin is the bottom-left corner, so yMin is the bottom inset and the
        // top inset is what lies above yMax.
        float topOffset = ((Screen.height - safeAreaRect.yMax) * refRatio);
        float bottomOffset = (safeAreaRect.yMin * refRatio);

        // The authored offsets are recorded before any change, and every branch below works from
        // them rather than from the current values.
        if (!initOffset)
        {
            offsetMaxY = thisTransform.offsetMax.y;
            offsetMinY = thisTransform.offsetMin.y;
            initOffset = true;
        }
        
        if (top && bottom)
        {
            // Lowering offsetMax.y pulls the top edge down, and raising offsetMin.y pushes the
            // bottom edge up.
            thisTransform.offsetMax
                = new Vector2(thisTransform.offsetMax.x, offsetMaxY - topOffset);

            thisTransform.offsetMin
                = new Vector2(thisTransform.offsetMin.x, offsetMinY + bottomOffset);

            return;
        }

        if (top)
        {
            thisTransform.offsetMax
                = new Vector2(thisTransform.offsetMax.x, offsetMaxY - topOffset);

            thisTransform.offsetMin
                = new Vector2(thisTransform.offsetMin.x, offsetMinY);

            return;
        }

        // Only bottom is set at this point, so the top goes back to its recorded offset.
        thisTransform.offsetMax
            = new Vector2(thisTransform.offsetMax.x, offsetMaxY);

        thisTransform.offsetMin
            = new Vector2(thisTransform.offsetMin.x, offsetMinY + bottomOffset);
    }
}

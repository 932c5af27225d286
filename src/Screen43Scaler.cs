/*
 * On Start, when the main camera's aspect equals the width/height ratio (3/4 by default, so 0.75),
 * applies the target size. It goes to the LayoutElement's preferred size if one exists, otherwise
 * to the RectTransform's sizeDelta; any other aspect leaves the object unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Screen43Scaler : MonoBehaviour
{
    [SerializeField] private int _aspectWidthRatio = 3;
    [SerializeField] private int _aspectHeightRatio = 4;
    [Space(5)]
    [SerializeField] private float _targetWidth;
    [SerializeField] private float _targetHeight;
    private void Start()
    {
        // Approximately needs a near-exact match, so an aspect of 0.76 does not count.
        if(Mathf.Approximately(Camera.main.aspect - (float)_aspectWidthRatio / (float)_aspectHeightRatio, 0))
        {
            LayoutElement element;
            if (TryGetComponent(out element))
            {
                element.preferredHeight = _targetHeight;
                element.preferredWidth = _targetWidth;
            }
            else
            {
                RectTransform rect;
                if (TryGetComponent(out rect))
                {
                    rect.sizeDelta = new Vector2(_targetWidth, _targetHeight);
                }
            }
        }
    }
}

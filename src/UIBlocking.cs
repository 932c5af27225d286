/*
 * Creates a blocking overlay from a Resources prefab, placed behind its siblings, and fades it in
 * each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIBlocking : MonoBehaviour
{
    private const float crossFadeTime = 0.2f;

    private void OnEnable()
    {
        var image = GetComponent<Image>();

        var oriColor = image.color;
        // A zero-length fade first sets alpha to 0 at once, then the second call fades back to the
        // original colour over 0.2 seconds.
        image.CrossFadeColor(new Color(oriColor.r, oriColor.g, oriColor.b, 0), 0, false, true);
        image.CrossFadeColor(oriColor, crossFadeTime, false, true);
    }
    
    public static GameObject Setup(Transform parent)
    {  
        GameObject go = Instantiate(Resources.Load("ISP/Prefabs/Blocking"), parent) as GameObject;
        // First sibling, so it is drawn behind the parent's other children.
        go.transform.SetAsFirstSibling();

        RectTransform rectTransform = go.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.sizeDelta = Vector2.zero;

        return go;
    }
}

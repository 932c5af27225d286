/*
 * On a banner click, moves that banner to the end of a horizontal layout's children. It sets
 * reverseArrangement so a right-based banner ends up rightmost and a left-based one ends up
 * leftmost.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeScreenBannerController : MonoBehaviour
{
    private HorizontalLayoutGroup _layoutGroup;

    private void Start()
    {
        // If there is no HorizontalLayoutGroup on this object, `_layoutGroup` stays null and
        // OnBannerClicked returns without doing anything.
        TryGetComponent(out _layoutGroup);
    }

    public void OnBannerClicked(Transform bannerTransform, Side bannerBaseSide)
    {
        if (!_layoutGroup)
        {
            return;
        }

        if (bannerBaseSide == Side.Right)
        {
            bannerTransform.SetAsLastSibling();
            _layoutGroup.reverseArrangement = false;
        }
        else
        {
            bannerTransform.SetAsLastSibling();
            // With arrangement reversed, the last sibling is laid out first, that is, at the left
            // end.
            _layoutGroup.reverseArrangement = true;
        }
    }
}

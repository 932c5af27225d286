/*
 * Shows or hides a notice badge by switching a page selector between page 1 and page 0, and can
 * also write a count into the badge text.
 */
using UnityEngine;
using UnityEngine.UI;
using Pritaza.UIKit;

public class UIWithNotice : MonoBehaviour
{
    [SerializeField]
    private Pritaza.UIKit.PageSelecter _noticeSelecter;
    [SerializeField]
    private UIText _noticeNumberText;

    public void ShowNotice()
    {
        if (_noticeSelecter == null)
            return;
        _noticeSelecter.SetSelectPage(1);
    }
    public void ShowNumberNotice(int num)
    {
        // If either reference is missing, neither the page nor the text changes.
        if (_noticeSelecter == null || _noticeNumberText == null)
            return;
        _noticeSelecter.SetSelectPage(1);
        _noticeNumberText.text = num.ToString();
    }

    public void HideNotice()
    {
        if (_noticeSelecter == null)
            return;
        _noticeSelecter.SetSelectPage(0);
    }
}

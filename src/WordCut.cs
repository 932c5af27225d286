/*
 * Rewraps a stored message into a Text with TextHelper.GetArrangeText, fitted to the target rect's
 * width, the text's font settings and the canvas scale factor, with an optional line limit.
 * SetMessage stores and applies a message, OnEnable reapplies it, and Start waits until the end of
 * the first frame to reapply only if the rect width has changed since the last arrangement.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WordCut : MonoBehaviour
{
    [SerializeField]
    private Text _Text;

    [SerializeField]
    RectTransform _TargetRect;

    [Header("Limit Line")]
    [SerializeField]
    private bool _HaveLimitLine;

    [SerializeField]
    private int _TextLimitLine;

    /// <summary>
    /// Stays null until SetMessage, and UpdateMessage does nothing while it is null.
    /// </summary>
    private string _Message;

    /// <summary>
    /// Holds the rect width used for the last arrangement, which Start compares against.
    /// </summary>
    private float _RectWidth;

    public string GetText
    {
        get
        {
            return _Text.text;
        }
    }

    protected void Awake()
    {
        // Forces a layout pass so that the rect width read in OnEnable reflects the current
        // layout.
        Canvas.ForceUpdateCanvases();
    }

    protected IEnumerator Start()
    {
        // Layout can settle later in the frame; for example, a width of 0 at OnEnable that becomes
        // 300 by the end of the frame triggers a rearrangement.
        yield return new WaitForEndOfFrame();

        if (!Mathf.Approximately(_RectWidth, _TargetRect.rect.width))
        {
            UpdateMessage();
        }
    }

    protected void OnEnable()
    {
        UpdateMessage();
    }

    public void SetMessage(string message)
    {
        _Message = message;
        UpdateMessage();
    }

    private void UpdateMessage()
    {
        if (_Message == null)
            return;

        string text = TextHelper.GetArrangeText(_Message, _TargetRect.rect.width, _Text.font, _Text.fontSize, _Text.fontStyle, _TargetRect.GetComponentInParent<Canvas>().scaleFactor, _Text.resizeTextForBestFit, _HaveLimitLine, _TextLimitLine, false);

        _Text.text = text;
        _RectWidth = _TargetRect.rect.width;
    }
}

using System;
using UnityEngine;

#if GI_TEXTCUT
using TMPro;
#else
using Text = UnityEngine.UI.Text;
#endif

public class StretchableText : MonoBehaviour
{
    [SerializeField] private WordCut _shortText;
    [SerializeField] private WordCut _fullText;

    [SerializeField] private ButtonManager _showFullButton;
    [SerializeField] private ButtonManager _showShortButton;

    [Space(10)]
    [SerializeField, Tooltip("Optional object show when in short message and hide when in full message")] private GameObject _blur;
    private void Start()
    {
        if (_showFullButton)
        {
            _showFullButton.AddAndReplaceListener(ShowFull, false);
        }

        if (_showShortButton)
        {
            _showShortButton.AddAndReplaceListener(ShowShort, false);
        }
    }

    public void SetText(string text)
    {
        _shortText.SetMessage(text);
        _shortText.gameObject.SetActive(true);
        _fullText.SetMessage(text);
        _fullText.gameObject.SetActive(false);

        if (_shortText.GetText.Equals(_fullText.GetText))
        {
            if (_blur) _blur.SetActive(false);
            _showFullButton.gameObject.SetActive(false);
        }
        else
        {
            if (_blur) _blur.SetActive(true);
            _showFullButton.gameObject.SetActive(true);
        }
        _showShortButton.gameObject.SetActive(false);
    }

    private void ShowFull()
    {
        _shortText.gameObject.SetActive(false);
        _fullText.gameObject.SetActive(true);
        if (_blur) _blur.SetActive(false);
        _showFullButton.gameObject.SetActive(false);
        _showShortButton.gameObject.SetActive(true);
    }

    private void ShowShort()
    {
        _shortText.gameObject.SetActive(true);
        _fullText.gameObject.SetActive(false);
        if (_blur) _blur.SetActive(true);
        _showFullButton.gameObject.SetActive(true);
        _showShortButton.gameObject.SetActive(false);
    }
}

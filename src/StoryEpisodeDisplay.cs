using System;
using UnityEngine;

#if GI_TEXTCUT
using TMPro;
#else
using Text = UnityEngine.UI.Text;
#endif

public class StoryEpisodeDisplay : MonoBehaviour
{
    public enum Status
    {
        NOT_READ, CURRENT, READ
    }
    [SerializeField] private WordCut _title;
    [SerializeField] private GameObject _costField;
    [SerializeField] private UIText _costText;
    [SerializeField] private GameObject _underlineObj;
    [SerializeField] private ButtonManager _button;
    public void Setup(string episodeTitle, int cost, Status status, Action onClicked, bool showUnderline)
    {
        //have cost = show
        _costField.SetActive(true);

        var opacity = "#";
        var colorHex = "242424";

        //bttn event
        _button.AddAndReplaceListener(() =>
        {
            onClicked?.Invoke();
        }, false);

        Color color;

        //read / cost = 0
        if (status == Status.READ || cost == 0)
        {
            //no cost
            _costField.SetActive(false);

            var rect = _button.GetComponent<RectTransform>();
            rect.pivot = new Vector2(0, rect.pivot.y);
        }

        //set color text
        switch (status)
        {
            case Status.CURRENT:
                colorHex = "0194BC";
                break;
            case Status.NOT_READ:
                break;
            case Status.READ:
                colorHex = "6A6A6A";
                break;
        }
        _ = ColorUtility.TryParseHtmlString(opacity + colorHex, out color);

        //set title
        if (_title)
        {
            _title.SetMessage(episodeTitle);
            if (_title.TryGetComponent(out UIText title))
            {
                title.color = color;
            }
        }

        //set cost
        if (_costText)
        {
            _costText.text = $"{cost}";
            _costText.color = color;
        }

        //set underline
        if (_underlineObj)
        {
            _underlineObj.SetActive(showUnderline);
        }
    }

    public void SetEnableUnderline(bool value)
    {
        _underlineObj.SetActive(value);
    }
}

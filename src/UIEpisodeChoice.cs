/*
 * Displays one episode entry with its name, currency icon and cost, and forwards button clicks to
 * the caller's onClicked.
 */
using Pritaza.UIKit;
using UnityEngine;

public class UIEpisodeChoice : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button _button;

    [SerializeField]
    private UnityEngine.UI.Text _episodeNameText;

    [SerializeField]
    private PageSelecter _currencyIcon;

    [SerializeField]
    private UnityEngine.UI.Text _costText;

    public struct Param
    {
        public string episodeName;
        public Cost cost;
        public System.Action onClicked;
    }

    public void Setup(Param param)
    {
        if(_button)
        {
            _button.onClick.AddListener(() =>
            {
                param.onClicked?.Invoke();
            });
        }

        if (_episodeNameText)
        {
            _episodeNameText.text = param.episodeName;
        }

        if (_currencyIcon)
        {
            // The cost type's integer value selects the icon page, so its order must match the
            // selector's pages.
            _currencyIcon.SetSelectPage((int)param.cost.type);
        }

        if (_costText)
        {
            _costText.text = param.cost.value.ToString();
        }

        // Free episodes hide both the icon and the cost text after they have been filled, so a
        // value of 0 shows no price.
        if(param.cost.value == 0)
        {
            if(_currencyIcon)
            {
                _currencyIcon.gameObject.SetActive(false);
            }

            if(_costText)
            {
                _costText.gameObject.SetActive(false);
            }
        }

    }
}

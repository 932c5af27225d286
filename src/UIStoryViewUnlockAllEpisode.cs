using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryViewUnlockAllEpisode : MonoBehaviour
{
    [SerializeField]
    GameObject _discountLabel;
    [SerializeField]
    UITextTMP _discountText;

    [Space(5), SerializeField]
    ButtonManager _unlockBtn;

    /// <summary>
    /// Any positive discount shows the label as "-N%", for example "-20%". Zero or a negative value
    /// hides the label, and the text is left unchanged.
    /// </summary>
    public void Setup(int discount, Action onUnlockBtnClicked, Action onComplete = null)
    {
        if (_unlockBtn) 
        {
            _unlockBtn.AddAndReplaceListener(onUnlockBtnClicked);
        }

        if (discount > 0)
        {
            if (_discountLabel)
            {
                _discountLabel.gameObject.SetActive(true);
            }
            if (_discountText)
            {
                _discountText.SetMessage($"-{discount}%");
            }                
        }            
        else
        {
            if (_discountLabel)
            {
                _discountLabel.gameObject.SetActive(false);
            }
        }

        // onComplete runs synchronously after the labels are set.
        onComplete?.Invoke();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

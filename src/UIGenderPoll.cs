/*
 * Two-choice poll dialog in which either button runs its callback, marks the poll as answered in
 * PlayerPrefs, and closes.
 */
using UnityEngine;

public class UIGenderPoll : UIDialogBase
{
    [SerializeField] private ButtonManager _leftButton;
    [SerializeField] private ButtonManager _rightButton;
    
    public void Setup(System.Action onChooseLeft, System.Action onChooseRight)
    {
        if (_leftButton)
        {
            _leftButton.AddAndReplaceListener(()=>
            {
                onChooseLeft?.Invoke();
                // Both buttons store the same value 1, so only the fact of answering is saved, not
                // which side was chosen.
                PlayerPrefs.SetInt(Const.GENDER_POLL_KEY, 1);
                DoClose();
            });
        }

        if (_rightButton)
        {
            _rightButton.AddAndReplaceListener(()=>
            {
                onChooseRight?.Invoke();
                PlayerPrefs.SetInt(Const.GENDER_POLL_KEY, 1);
                DoClose();
            });
        }
    }
}

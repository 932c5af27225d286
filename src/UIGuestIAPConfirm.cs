/*
 * Confirmation dialog for a guest account that offers to proceed or to bind an account; each
 * button runs its callback and then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuestIAPConfirm : CloseUIEvent
{
    [SerializeField] private ButtonManager _confirmButton;
    [SerializeField] private ButtonManager _bindAccButton;

    public void Setup(System.Action onConfirm, System.Action onBindAccount)
    {
        // Unity's bool test is false for an unassigned or destroyed button, so that button is then
        // left unwired.
        if (_bindAccButton)
        {
            _bindAccButton.AddAndReplaceListener(()=>
            {
                onBindAccount?.Invoke();
                DoClose();
            });
        }

        if (_confirmButton)
        {
            _confirmButton.AddAndReplaceListener(()=>
            {
                onConfirm?.Invoke();
                DoClose();
            });
        }
    }
}

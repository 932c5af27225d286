using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists one flag toggle per language, with one of them on. Confirm hands the selected language to
/// onConfirm and closes; the close button and back key call onClose.
/// </summary>
public class UIDialogSelectLanguage : UICloseable
{
    [SerializeField] private UILanguageButton _languageButtonTemplate;
    [SerializeField] private Transform _languageButtonParent;
    [SerializeField] private ButtonManager _confirmBtn;

    private readonly List<UILanguageButton> _languageButtons = new List<UILanguageButton>();
    private int _selectingIndex;

    public struct LanguageParam
    {
        public Database.Language language;
        public Action<Action<Sprite>> loadLanguangeFlag;
    }

    public struct SetupParam
    {
        public LanguageParam[] languageParams;
        public Action onClose;
        public Action<Database.Language> onConfirm;
        public int selectingIndex;
    }

    public void Setup(SetupParam param)
    {
        AddCloseEvent(() => { param.onClose?.Invoke(); });

        var languageParams = param.languageParams ?? new LanguageParam[0];
        _selectingIndex = param.selectingIndex;

        if (_languageButtonTemplate)
        {
            for (int i = 0; i < languageParams.Length; i++)
            {
                var index = i;
                var button = Instantiate(_languageButtonTemplate, _languageButtonParent);
                button.gameObject.SetActive(true);
                button.Setup(languageParams[i].loadLanguangeFlag, () => Select(index));
                _languageButtons.Add(button);
            }
        }

        Select(_selectingIndex);

        if (_confirmBtn)
        {
            _confirmBtn.AddAndReplaceListener(() =>
            {
                // An index outside the list (no language chosen) closes without a confirm.
                if (_selectingIndex >= 0 && _selectingIndex < languageParams.Length)
                {
                    param.onConfirm?.Invoke(languageParams[_selectingIndex].language);
                }
                DoClose();
            });
        }
    }

    // Turns the chosen toggle on and the others off, as a toggle group would.
    private void Select(int index)
    {
        _selectingIndex = index;
        for (int i = 0; i < _languageButtons.Count; i++)
        {
            var toggle = _languageButtons[i].Toggle;
            if (toggle && toggle.isOn != (i == index))
            {
                toggle.isOn = i == index;
            }
        }
    }
}

/*
 * Fills one choice entry from its parameters: message font and text, an optional cost badge, and
 * button tint colors. Selecting the entry runs the choice callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIChoice : MonoBehaviour
{
    [SerializeField] public Text                msg;
    [SerializeField] private WordCut            msgWordCut;
    [SerializeField] public ButtonManager       button;
    [SerializeField] private UICurrencyCount    cost;

    public void Setup(Param param)
    {    
        if (msg != null)
        {
            msg.font = param.Font;
        }
        if (msgWordCut != null)
        {
            msgWordCut.SetMessage(param.Msg);
        }
        if (cost != null)
        {
            // The cost badge is shown and set up only for a positive cost; zero or negative hides
            // it.
            var isEnable = param.Cost > 0;
            cost.gameObject.SetActive(isEnable);
            if (cost.gameObject.activeSelf)
                cost.Setup(param.Cost);
        }

        if (button != null)
        {
            // Only the highlighted and selected tints come from the parameters. The other tints
            // are all-zero colors.
            button.SetColorTint(new ButtonManager.ColorTintParam()
            {
                Normal = new Color(),
                Highlighted = param.HighlightChoiceColor,
                Pressed = new Color(),
                Selected = param.SelectChoiceColor,
                Disabled = new Color(),
            });
            // The listener is added on each Setup call.
            button.AddListener(() =>
            {
                param.OnSelectChoice?.Invoke();
            });
        }
    }

    public struct Param
    {
        public string   Msg;
        public Font     Font;
        public int      Cost;
        public Action   OnSelectChoice;
        public Color    HighlightChoiceColor;
        public Color    SelectChoiceColor;
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the text of a localize key, in the language last handed to UpdateMessage, on the Text or
/// TMP_Text of the same object. Utility.UpdateLocalizeText updates every instance when the
/// language changes.
/// </summary>
public class LocalizeText : MonoBehaviour
{
    [SerializeField] private string localizeKey;

    // none shows the Thai text (Database.GetLocalizeMessage).
    private Database.Language language = Database.Language.none;

    public void SetLocalizeKey(string key)
    {
        localizeKey = key;
        UpdateMessage(language);
    }

    public void UpdateMessage(Database.Language language)
    {
        this.language = language;

        if (string.IsNullOrEmpty(localizeKey))
        {
            return;
        }

        var message = Database.GetLocalizeMessage(language, localizeKey);
        if (TryGetComponent(out Text text))
        {
            text.text = message;
        }
        else if (TryGetComponent(out TMP_Text tmpText))
        {
            tmpText.text = message;
        }
    }
}

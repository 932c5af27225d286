/*
 * Shows a badge for a story's episode update status, or hides it when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINotiStoryUpdate : MonoBehaviour
{
    [SerializeField] private Text _notiText;
    
    public void Setup(StoryEpisodeUpdateStatus updateStatus)
    {
        string text = "";
        switch (updateStatus)
        {
            case StoryEpisodeUpdateStatus.NEW:
                // Each status maps to a fixed label.
                text = "เรื่องใหม่";
                break;
            case StoryEpisodeUpdateStatus.UPDATE:
                text = "ตอนใหม่";
                break;
            case StoryEpisodeUpdateStatus.NONE:
                // Returning here skips the label update, so the badge stays hidden.
                gameObject.SetActive(false);
                return;
        }
        
        // A status that no case covers leaves the text empty but still shows the badge.
        gameObject.SetActive(true);
        if (_notiText)
        {
            _notiText.text = text;
        }
    }
}

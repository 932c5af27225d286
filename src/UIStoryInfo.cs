/*
 * Fills a story's info panel from one Param: author, artist, categories, status and synopsis. Each
 * target is optional and is skipped when unassigned.
 */
using UnityEngine;

public class UIStoryInfo : MonoBehaviour
{
    public struct Param
    {
        public string Author;
        public string Artist;
        public UIStoryCategoryGroup.CategoryData[] Categories;
        public string Synopsis;
        public string Status;
    }

    [SerializeField]
    private UITextTMP author;

    [SerializeField]
    private UIText artist;

    [SerializeField]
    private UIText category;

    [SerializeField]
    private UIStoryCategoryGroup categoriesGroup;

    [SerializeField]
    private LocalizeText status;

    [SerializeField]
    private WordCut synopsis;

    [SerializeField]
    private StretchableText synopsisV2;

    public void Setup(Param param)
    {
        if (author != null)
        {
            var author = param.Author;
            // Goes through this.author because the local variable above has the same name.
            this.author.SetMessage(author,false);
        }

        if (artist != null)
        {
            artist.text = param.Artist;
        }

        if (categoriesGroup)
        {
            categoriesGroup.Setup(param.Categories);
        }

        if (category)
        {
            // Category names are joined with a comma and space, so categories A and B become "A,
            // B".
            string[] categoryNames = new string[param.Categories.Length];
            for (int i = 0; i < param.Categories.Length; i++)
            {
                categoryNames[i] = param.Categories[i].Name;
            }
            category.text = string.Join(", ", categoryNames);
        }

        if (status != null)
        {
            // Status is passed as a localization key, not as display text.
            status.SetLocalizeKey(param.Status);
        }

        if (synopsis)
        {
            // Both synopsis widgets get the same text when both are assigned.
            synopsis.SetMessage(param.Synopsis);
        }

        if (synopsisV2)
        {
            synopsisV2.SetText(param.Synopsis);
        }
    }
}

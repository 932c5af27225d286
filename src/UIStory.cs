/*
 * Renders one story card from a UIStory.Param: text, thumbnail, badges, the story-pass label and
 * optional language flags. Setup also reads a per-user PlayerPrefs timestamp, and when the story's
 * UpdateAt is older it clears the new-story, new-episode and update-status badges.
 * OnUpdateStoryPassLabel is subscribed to a cooldown-timer feed so the story-pass label can change
 * after setup. storyId is kept so that handler can ignore timers for other stories.
 */
using Pritaza.UIKit;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIStory : MonoBehaviour
{
    [Serializable]
    public struct Param
    {
        public int UserId;
        public int StoryId;
        public Action<Action<Sprite>> LoadThumbnail;
        public string StoryName;
        public string StoryEpisode;
        public string Category;
        public string[] Authors;
        public StoryEpisodeUpdateStatus UpdateStatus;
        public bool IsNewStory;
        public bool HaveNewEpisode;
        public bool IsHot;
        public bool IsLightNovel;
        public DateTime UpdateAt;
        public DateTime? StoryPassTimer;
        public Action Callback;
        public bool HideLoading;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> SubscribeOnStoryPassCooldownTimer;
        public Action<Action<StoryContent.StoryPassCooldownTimerData>> UnsubscribeOnStoryPassCooldownTimer;
        public Action<Action<Sprite>>[] LoadFlag;
    }

    [SerializeField] private Button button;
    [SerializeField] private UIAssetLoading thumbnailImage;
    [SerializeField] private UITextTMP storyNameText;
    [SerializeField] private UITextTMP storyEpisodeText;
    [SerializeField] private UITextTMP updateText;
    [SerializeField] private UITextTMP categoryText;
    [SerializeField] private UITextTMP authorText;
    [SerializeField] private GameObject storyPassLabel;
    [SerializeField] private GameObject newStoryLabel;
    [SerializeField] private UINotiStoryUpdate updateStatus;
    [SerializeField] private GameObject hotLabel; 
    [SerializeField] private GameObject newEPLabel; 
    [SerializeField] private GameObject lightNovelLabel;
    [SerializeField] private PageSelecter tagLabelPageSelecter;

    [SerializeField] private Transform extraLanguageParent;
    [SerializeField] private UIAssetLoading extraLanguageTemplate;

    private Param param;

    /// <summary>
    /// Copied from the last Setup call. OnUpdateStoryPassLabel and GetStoryId read it.
    /// </summary>
    private int storyId;

    public void Setup(Param param)
    {
        this.param = param;

        storyId = param.StoryId;

        if (thumbnailImage != null)
        {
            thumbnailImage.LoadImage(param.LoadThumbnail);
        }

        if (storyNameText != null)
        {
            storyNameText.SetMessage(param.StoryName);
        }

        if (storyEpisodeText)
        {
            storyEpisodeText.SetMessage(param.StoryEpisode);
        }

        if (authorText != null)
        {
            // A null Authors array becomes empty text instead of reaching string.Join, which
            // throws on a null array.
            string authors = string.Join(", ", param.Authors ?? Array.Empty<string>());
            authorText.SetMessage(authors);
        }

        if (button != null)
        {
            var btnMng = button.GetComponent<ButtonManager>();
            if (btnMng != null)
            { 
                btnMng.AddListener(() => 
                {
                    // The click invokes the Callback of the param given to this call. HideLoading
                    // is inverted into AddListener's second argument.
                    param.Callback?.Invoke();
                }, !param.HideLoading);
            }
        }

        if (storyPassLabel != null)
        {
            if (param.StoryPassTimer != null)
            {
                // The label shows only while the timer lies ahead of the local clock. A timer 30
                // seconds away gives 30 > 0 and activates it, while a past timer gives a negative
                // number and hides it.
                var time = (param.StoryPassTimer.Value - DateTime.Now).TotalSeconds;
                storyPassLabel.SetActive(time > 0);
            }
            else
            {
                storyPassLabel.SetActive(false);
            }
        }

        // The key joins the user id, LAST_READ_TO_BE_CONTINUE_PREFIX and the story id. The word
        // "empty" is the fallback that marks no saved value.
        string toBeContinueString = PlayerPrefs.GetString(param.UserId.ToString() + Const.LAST_READ_TO_BE_CONTINUE_PREFIX + storyId.ToString(), "empty");
        var newState = param.UpdateStatus;

        if (toBeContinueString != "empty")
        {
            // An unparsable stored value becomes DateTime's default, the earliest possible time,
            // so UpdateAt is never earlier and the badges stay as passed.
            if (!DateTime.TryParse(toBeContinueString, out DateTime toBeContinueTime))
            {
                toBeContinueTime = new DateTime();
            }
            // When UpdateAt is earlier than the saved time, the new-story and new-episode flags
            // and the update status are cleared. Only the local copy of param changes, not the
            // stored field.
            if (param.UpdateAt < toBeContinueTime)
            {
                param.IsNewStory = false;
                param.HaveNewEpisode = false;
                newState = StoryEpisodeUpdateStatus.NONE;
            }
        }

        if (updateStatus)
        {
            updateStatus.Setup(newState);
        }

        if (lightNovelLabel)
        {
            lightNovelLabel.SetActive(param.IsLightNovel);
        }

        if (newStoryLabel)
        {
            newStoryLabel.SetActive(param.IsNewStory);
        }
        if (newEPLabel)
        {
            newEPLabel.SetActive(param.HaveNewEpisode);
        }

        if (hotLabel)
        {
            hotLabel.SetActive(param.IsHot);
        }

        if (tagLabelPageSelecter)
        {
            // One page is picked by priority: new story, then new episode, then hot. A card with
            // several flags therefore shows only the first, and the choice uses the flags as
            // adjusted above.
            int tagState;
            if (param.IsNewStory)
            {
                tagState = 1;  // new
            }
            else if (param.HaveNewEpisode)
            {
                tagState = 2;  // new ep
            }
            else if (param.IsHot)
            {
                tagState = 3;  // hot
            }
            else
            {
                tagState = 0;  // none
            }
            tagLabelPageSelecter.SetSelectPage(tagState);
        }

        if (updateText)
        {
            updateText.SetMessage($"อัปเดตล่าสุด " + Utility.GetThaiDateString(param.UpdateAt, "d/M/yy"));
        }

        if (categoryText)
        {
            categoryText.SetMessage(param.Category);
        }

        // The same method group is removed before it is added, so a repeated Setup does not leave
        // two registrations, provided the subscribe and unsubscribe actions add and remove that
        // delegate.
        param.UnsubscribeOnStoryPassCooldownTimer?.Invoke(OnUpdateStoryPassLabel);
        param.SubscribeOnStoryPassCooldownTimer?.Invoke(OnUpdateStoryPassLabel);

        if (param.LoadFlag != null)
        {
            if (extraLanguageTemplate && extraLanguageParent)
            {
                // Each loader in LoadFlag gets its own copy of the template under
                // extraLanguageParent. An empty array creates none.
                foreach (var loadflag in param.LoadFlag)
                {
                    var instance = Instantiate(extraLanguageTemplate, extraLanguageParent);
                    instance.LoadImage(loadflag);
                }
            }
        }
    }
    /// <summary>
    /// Events for any other story id are ignored, and a null timer hides the label.
    /// </summary>
    private void OnUpdateStoryPassLabel(StoryContent.StoryPassCooldownTimerData obj)
    {
        if (storyId != obj.StoryId)
        {
            return;
        }

        if (storyPassLabel != null)
        {
            if (obj.Timer != null)
            {
                var time = (obj.Timer.Value - DateTime.Now).TotalSeconds;
                storyPassLabel.SetActive(time > 0);
            }
            else
            {
                storyPassLabel.SetActive(false);
            }
        }
    }

    public int GetStoryId()
    {
        return storyId;
    }
}

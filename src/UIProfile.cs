/*
 * Builds the profile page: SetupProfile fills the user info, SetupInbox forwards to the inbox, and
 * SetupCategory rebuilds the story categories under categoryParent. The inline checkpoint category
 * and, once opened, its full See All dialog are kept so that UpdateCheckpointCategory can push new
 * checkpoint data into both. Deleting a saved checkpoint from either view goes through a
 * confirmation dialog before the delete request is sent.
 */
using System;
using gameindy;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIProfile : MonoBehaviour
{
    public struct ProfileParam
    {
        public string UserID;
        public string Username;
        public string FavoriteCount;
        public string CompleteCount;
        public string Introduce;
        public Action<Action<Sprite>> LoadAvatar;
        public Action OnEdit;
    }

    public struct CategoryParam
    {
        public int UserId;
        public ContinueCategoryParam ContinueParam;
        public CheckpointCategoryParam CheckpointParam;
        public Action<int, Transform, GameObject> OnCreateFavoriteCategory;
        public DialogBuilder DialogBuilder;
    }

    public struct ContinueCategoryParam
    {
        public string Name;
        public UICategoryContent.StoryParam[] StoryData;
        public Action OnSeeAll;
    }

    public struct CheckpointCategoryParam
    {
        public Checkpoint Checkpoint;
        public bool enableEmptyClick;
        public Action onEmptyClick;
        public Action onAddClick;
    }

    [SerializeField] private Transform categoryParent;

    [SerializeField] private UICategory favoriteCategoryTemplate;

    [SerializeField] private UIContinueCategory continueCategoryTemplate;

    [SerializeField] private CheckpointCategory checkpointCategoryTemplate;

    [SerializeField] private Text userID;

    [SerializeField] private UITextTMP username;
    /// <summary>
    /// Upper bound for the username width; shorter names keep their own preferred width.
    /// </summary>
    [SerializeField] private float usernameMaxWidth;

    [Space]
    [SerializeField] private Text favoriteCount;

    [SerializeField] private Text completeCount;

    [SerializeField] private TMP_Text introduce;

    [SerializeField] private UIAssetLoading avatar;

    [SerializeField] private ButtonManager edit;

    [SerializeField] private UIInbox inbox;
    /// <summary>
    /// Set only once the See All dialog has been opened and handed back through its creation
    /// callback; null until then.
    /// </summary>
    private UICheckpointCategoryFull checkpointCategoryDialog;
    /// <summary>
    /// Holds the last inline checkpoint category; after a rebuild without slots it still refers to
    /// the destroyed instance, which Unity's implicit bool check reports as false.
    /// </summary>
    private CheckpointCategory checkpointCategory;

    public void SetupProfile(ProfileParam param)
    {
        if (userID != null)
        {
            userID.text = "User ID " + param.UserID;
        }

        if (username != null)
        {
            username.SetMessage(param.Username);
            // The layout is rebuilt first so preferredWidth reflects the new name before it is
            // read.
            LayoutRebuilder.ForceRebuildLayoutImmediate(username.rectTransform);
            // Clamps the width: a preferred width of 320 with a maximum of 250 gives 250, while
            // 180 stays 180.
            var sizeMin = username.preferredWidth > usernameMaxWidth ? usernameMaxWidth : username.preferredWidth;
            username.rectTransform.sizeDelta = new Vector2(sizeMin, username.rectTransform.sizeDelta.y);
            
        }

        if (favoriteCount != null)
        {
            favoriteCount.text = param.FavoriteCount;
        }

        if (completeCount != null)
        {
            completeCount.text = param.CompleteCount;
        }

        if (introduce != null)
        {
            introduce.SetText(param.Introduce);
        }

        if (avatar != null)
        {
            avatar.LoadImage(param.LoadAvatar);
        }

        if (edit != null)
        {
            // Replaces the previous edit handler so repeated SetupProfile calls do not stack them.
            edit.AddAndReplaceListener(param.OnEdit);
        }
    }

    public void SetupInbox(UIInbox.Param param)
    {
        if (inbox != null)
        {
            inbox.Setup(param);
        }
    }

    public void SetupCategory(CategoryParam param)
    {
        if (categoryParent != null)
        {
            // Removes every previous category before building new ones; Destroy is deferred to the
            // end of the frame, so the old children stay in the hierarchy beside the new ones
            // until then.
            for (var i = categoryParent.childCount - 1; i >= 0; i--)
            {
                Destroy(categoryParent.GetChild(i).gameObject);
            }
        }

        // The continue category is created only when there are stories to continue; StoryData must
        // be non-null here, as its Length is read.
        if (continueCategoryTemplate
            && param.ContinueParam.StoryData.Length > 0)
        {
            var category = Instantiate(continueCategoryTemplate, categoryParent);
            SetupContinueCategory(param.UserId, category, param.ContinueParam);
        }

        // The checkpoint category appears only when the user has at least one slot.
        if (checkpointCategoryTemplate
            && param.CheckpointParam.Checkpoint.SlotCount > 0)
        {
            checkpointCategory = Instantiate(checkpointCategoryTemplate, categoryParent);
            // Uses Profile mode with add and empty slots shown; clicking a saved slot asks to
            // delete it.
            checkpointCategory.Setup(new CheckpointCategory.SetupParam
            {
                addSlotCost = param.CheckpointParam.Checkpoint.UnlockCost,
                slotCount = param.CheckpointParam.Checkpoint.SlotCount,
                savedSlotClickMode = CheckpointCategory.SavedSlotClickMode.Profile,
                checkpointDatas = param.CheckpointParam.Checkpoint.Data,
                onEmptyClick = param.CheckpointParam.onEmptyClick,
                onAddClick = param.CheckpointParam.onAddClick,
                enableEmptyClick = param.CheckpointParam.enableEmptyClick,
                showAddSlot = true,
                showEmptySlot = true,
                onSeeAll = () =>
                {
                    // See All logs an event and opens a full dialog with the same slot data and
                    // handlers, but without a See All of its own.
                    GameFirebase.ProfileCheckpointSeeAll();
                    param.DialogBuilder.NewCheckpointFullDialog(new CheckpointCategory.SetupParam
                    {
                        addSlotCost = param.CheckpointParam.Checkpoint.UnlockCost,
                        slotCount = param.CheckpointParam.Checkpoint.SlotCount,
                        savedSlotClickMode = CheckpointCategory.SavedSlotClickMode.Profile,
                        checkpointDatas = param.CheckpointParam.Checkpoint.Data,
                        onEmptyClick = param.CheckpointParam.onEmptyClick,
                        onAddClick = param.CheckpointParam.onAddClick,
                        onSavedSlotClick = (id, label) =>
                        {
                            GameFirebase.ProfileDeleteCheckpoint(id, label);
                            param.DialogBuilder.NewDeleteCheckpointDialog(
                                () =>
                                {
                                    // Sent only after the user confirms; the id is cast to uint
                                    // for the request.
                                    NetworkHelper.SendDeleteCheckpoint((uint) id, label);
                                });
                        },
                        enableEmptyClick = param.CheckpointParam.enableEmptyClick,
                        showAddSlot = true,
                        showEmptySlot = true
                    }, null, ui =>
                        {
                            // Keeping the dialog lets UpdateCheckpointCategory refresh it as well
                            // as the inline category.
                            checkpointCategoryDialog = ui;
                        }
                    );
                },
                onSavedSlotClick = (id, label) =>
                {
                    GameFirebase.ProfileDeleteCheckpoint(id, label);
                    param.DialogBuilder.NewDeleteCheckpointDialog(
                        () =>
                        {
                            NetworkHelper.SendDeleteCheckpoint((uint) id, label);
                        });
                }
            });
        }

        // The caller builds the favorite categories from the template under the same parent, first
        // with 1 and then with 2, after the continue and checkpoint categories.
        param.OnCreateFavoriteCategory?.Invoke(1, categoryParent, favoriteCategoryTemplate.gameObject);

        param.OnCreateFavoriteCategory?.Invoke(2, categoryParent, favoriteCategoryTemplate.gameObject);
    }

    private void SetupContinueCategory(int userId, UIContinueCategory category,
        ContinueCategoryParam param)
    {
        if (category != null)
        {
            // Converts each story into the continue category's own StoryParam type, copying id,
            // name, status and update time.
            var stories = new UIContinueCategory.StoryParam[param.StoryData.Length];
            for (int i = 0; i < stories.Length; i++)
            {
                // The loop variable is copied because every closure over a for variable shares it,
                // so each Callback would otherwise log the value i has after the loop ends.
                int index = i;
                var story = param.StoryData[i];

                stories[index].Id = story.Id;

                stories[index].Name = story.Name;
                stories[index].LoadThumbnail = callback =>
                {
                    story.LoadThumbnail?.Invoke(callback);
                };

                // Wraps the story's own callback so the click is also logged with the category
                // name and slot index, for example index 2 for the third story.
                stories[index].Callback = () =>
                {
                    story.Callback?.Invoke();
                    GameFirebase.ProfileStorySlot(param.Name, index);
                };
                stories[index].UpdateStatus = story.UpdateStatus;

                stories[index].UpdateAt = story.UpdateAt;
            }

            category.Setup(userId, new UIContinueCategory.CategoryParam
            {
                CategoryName = param.Name,
                StoryParams = stories,
                SeeAll = param.OnSeeAll
            });
        }
    }

    public void UpdateCheckpointCategory(CheckpointCategory.UpdateParam param)
    {
        // Both targets are optional; either one that is missing or destroyed is skipped.
        if (checkpointCategory)
        {
            checkpointCategory.UpdateData(param);
        }

        if (checkpointCategoryDialog)
        {
            checkpointCategoryDialog.UpdateCheckpointCategory(param);
        }
    }
}

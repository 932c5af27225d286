/*
 * Vote confirmation dialog: Setup picks the button caption by IsVoteOnce, loads the story
 * thumbnail and name, and wires the confirm button. Confirming closes the dialog, then sends the
 * vote for the story id. When IsVoteOnce is set and the wallet holds no non-free diamond, it
 * instead asks the home scene to handle the shortfall, whose callback opens a new vote dialog
 * through the dialog builder.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIVoteStoryDialog : CloseUIEvent
{
    [SerializeField] UIAssetLoading storyImage;
    [SerializeField] ButtonManager confirmButton;
    [SerializeField] WordCut storyNameText;

    [Space(5)]

    [Header("Vote button text")]
    [SerializeField] GameObject[] voteBtnTexts;

    public void Setup(Param param)
    {
        // Vote button text
        if (voteBtnTexts.Length > 0)
        {
            // Caption 1 is shown when IsVoteOnce is set and caption 0 otherwise, and all others
            // are hidden; with a one-entry array and IsVoteOnce set, none shows.
            var index = param.IsVoteOnce ? 1 : 0;
            for (var i = 0; i < voteBtnTexts.Length; i++)
            {
                if (i == index)
                {
                    voteBtnTexts[i].SetActive(true);
                }
                else
                {
                    voteBtnTexts[i].SetActive(false);
                }
            }
        }

        if (confirmButton)
        {
            confirmButton.AddAndReplaceListener(() =>
            {
                // The dialog is closed before any check, so it is gone even when no vote is sent.
                DoClose();

                if (param.GameState == null)
                {
                    return;
                }

                // check money
                if (param.IsVoteOnce && param.GameState.GetWallet().GetNonFreeDiamond() < 1)
                {
                    var sceneHome = FindFirstObjectByType<SceneHome>();
                    if (sceneHome)
                    {
                        sceneHome.InsufficientCurrency(GameType.CurrencyType.Diamond, Const.CONTEST_VOTE_COST, () =>
                        {
                            param.DialogBuilder.NewVoteStoryDialog(param.StoryName, param.StoryId, param.LoadThumbnail, param.GameState, param.DialogBuilder);
                        });
                    }
                    return;
                }

                NetworkHelper.SendVoteStory((uint)param.StoryId);
            }, false);
        }

        if (storyImage)
        {
            storyImage.LoadImage(param.LoadThumbnail, false);
        }

        if (storyNameText)
        {
            var text = storyNameText.GetComponent<Text>();
            // The name is set only when the WordCut sits on an object that also has a Text
            // component.
            if(text)
            {
                storyNameText.SetMessage(param.StoryName);
            }
        }
    }

    public struct Param
    {
        public string StoryName;
        public int StoryId;
        public Action<Action<Sprite>> LoadThumbnail;
        public bool IsVoteOnce;
        public GameState GameState;
        public DialogBuilder DialogBuilder;
    }
}

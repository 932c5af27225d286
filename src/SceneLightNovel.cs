/*
 * Runs the light-novel reading scene. SceneLoader delivers a SceneLightNovelState through
 * OnRecvState, which builds the screen UI and registers SetupContent to run once the state has
 * preloaded its commands. SetupContent then replays the buffered message and image commands into
 * the UI in order. UI callbacks drive the rest: the episode index and the recommendation footer
 * request stories after cost checks, the end callback reports completion once, and back leads
 * through an optional interstitial ad and optional exit images to the exit request. Receiver
 * handlers added in SetupScene are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DML.Gameindy.Scripts;
using DML.Gameindy.Scripts.Ads;
using UnityEngine;
using static AssetsConfig;
using static Database;
using static Gameindy.Analytic.GameFirebase;
using static NetworkHelper;
using RoomCommand;
using static Utility;
using Object = UnityEngine.Object;

public class SceneLightNovel : MonoBehaviour, ISceneStateReceiver<SceneLightNovelState>
{
    /// <summary>
    /// Entry point used by other scenes; the param is wrapped in a new state object that the loader
    /// later passes back through OnRecvState.
    /// </summary>
    public static void LoadScene(SceneLightNovelState.Param param)
    {
        SceneLoader.LoadScene("LightNovel", new SceneLightNovelState(param));
    }
    
    private const string UILightNovelPath = "NewUI/LightNovelScreen";
    private const string UIZoomImagePath = "NewUI/ChatZoomImage";
    private const string UIBlackBGPath = "NewUI/BlackBG";
    /// <summary>
    /// Passed to PlayImageOnExit as its delay argument.
    /// </summary>
    private const float DelayImageOnExit = 10;
    
    private SceneLightNovelState state;
    private UILightNovel ui;
    /// <summary>
    /// Set by the UI end callback; once true, back exits at once instead of showing the
    /// confirmation dialog.
    /// </summary>
    bool end = false;
    /// <summary>
    /// Guards SendEndRoom so the end of the episode is reported at most once per scene instance,
    /// even if the UI raises its end callback again.
    /// </summary>
    private bool alreadySendEndRoom;
    private SceneFadeUp sceneFadeUp;
    
    public void OnRecvState(SceneLightNovelState state)
    {
        this.state = state;
        // SceneLoaded starts decoding and preloading the commands; SetupScene then registers
        // SetupContent through state.Start. SetupContent runs when that preload completes, or at
        // once if it already has.
        this.state.SceneLoaded();
        
        SetupScene();
    }

    protected void Awake()
    {
        sceneFadeUp = NewSceneFadeUp(null);
    }

    private void SetupContent()
    {
        // Iterates a copy so the state's buffer stays intact; commands of any other type are
        // dequeued and ignored.
        var commands = new Queue(state.CommandBuffer);

        while (commands.Count > 0)
        {
            switch (commands.Dequeue())
            {
                case LightNovelMessageCommand msgCommand:
                    Execute(msgCommand);
                    break;
                case LightNovelImgCommand imgCommand:
                    Execute(imgCommand);
                    break;
            }
        }
    }

    private void Execute(LightNovelMessageCommand command)
    {
        if (!ui)
            return;
        
        ui.AddMessage(command.Message, command.Align);
    }
    
    private void Execute(LightNovelImgCommand command)
    {
        if (ui == null)
            return;
        
        var sprite = state.StoryResourcePreloader.Get<Sprite>("Image", command.Image);
        
        var maxWidth = 960f;
        var w = command.Width;
        var h = command.Height;

        // When at least one dimension is left to default, the missing one is derived from the
        // sprite's aspect ratio; with both set, the command's values are used unchanged. With a
        // 400x200 sprite (ratio 2), both default gives 700x350. Width 1200 with default height is
        // clamped to 960 and gives 960x480. Default width with height 300 gives 600x300, and that
        // path has no 960 clamp.
        if (command.IsDefaultWidth || command.IsDefaultHeight)
        {
            if (!command.IsDefaultWidth && command.Width > maxWidth)
                w = maxWidth;

            var spriteRatio = sprite.rect.width / sprite.rect.height;

            if (command.IsDefaultWidth && command.IsDefaultHeight)
            {
                w = 700;
                h = w / spriteRatio;
            }
            else if(!command.IsDefaultWidth && command.IsDefaultHeight)
            {
                h = w / spriteRatio;
            }
            else if (command.IsDefaultWidth && !command.IsDefaultHeight)
            {
                w = h * spriteRatio;
            }
        }
        
        ui.AddImage(sprite, w,  h);
    }

    /// <summary>
    /// Opens a new zoom overlay for the tapped sprite on every call; the close action it receives
    /// does nothing.
    /// </summary>
    private void ZoomImage(Sprite sprite)
    {
        var template = Resources.Load<GameObject>(UIZoomImagePath);
        var imageZoom = Object.Instantiate(template).GetComponent<UIChatImage>();
        if (imageZoom)
            imageZoom.Setup(sprite, () => { }, null);
    }

    private void SetupScene()
    {
        // The fade exists only if Awake created it.
        if (sceneFadeUp != null)
            sceneFadeUp.StartFade(null);
        
        var template = Resources.Load<GameObject>(UILightNovelPath);
        var ins = Object.Instantiate(template);
        ui = ins.GetComponent<UILightNovel>();
        // The callbacks are wired only when the prefab carries a UILightNovel component.
        if (ui)
        {
            ui.Setup(new UILightNovel.Param
            {
                RoomName = state.RoomName,
                OnBackCallback = () =>
                {
                    if (end)
                        ExitRoom();
                    else
                    {
                        state.DialogBuilder.NewConfirmDialog("ออกจากตอน", "คุณต้องการออกจากตอนนี้หรือไม่?",
                            () => { ExitRoom(); }, null, "ตกลง", "ยกเลิก");
                    }
                },
                OnEndCallback = () =>
                {
                    end = true;
                    if(!alreadySendEndRoom)
                    {
                        SendEndRoom();
                        alreadySendEndRoom = true;
                    }
                },
                OnZoomCallback = (sprite) => { ZoomImage(sprite); },
            }, state.Database, state.GameState, state.DialogBuilder, state.AssetsLoader, state.IAP);
        }

        state.Start(SetupContent);
        
        state.AssetsLoader.LoadBGM("bgm-chat", x =>
        {
            BGMPlayerHelper.PlayBGM(x);
        });
        // Removed again in OnDestroy so the receiver does not call into this component after the
        // scene is gone.
        state.Receiver.OnUpdateDiamond += OnUpdateDiamond;
        state.Receiver.OnBuyStoryAllEpisodeCost += OnRecvBuyStoryAllEpisodeCost;

        SetupEpisodeIndex();
        
        SetupFooter();
        
        CaptureScreenBlocker.Create();
    }

    private void SetupEpisodeIndex()
    {
        // The callback receives the chosen episode's story id, label, title and diamond cost. A
        // free episode is requested at once. One the player can't afford opens the
        // insufficient-currency flow, whose purchase callback retries the request. Otherwise a pay
        // confirmation comes before the request.
        ui.SetupEpisodeIndex(state.EpisodeDatas, state.CurrentIndex, (storyId,label,title, cost) =>
        {
            OpenNovelFromHamburger();
            if (cost == 0)
                RequestStory();
            else if (state.GameState.GetWallet().GetNonFreeDiamond() < cost)
            {
                InsufficientCurrency(new InsufficientCurrencyParam()
                {
                    CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                    Cost = cost,
                    Database = state.Database,
                    DialogBuilder = state.DialogBuilder,
                    GameState = state.GameState,
                    IAP = state.IAP,
                    OnPurchased = () => RequestStory()
                });
            }
            else
            {
                state.DialogBuilder.NewReadLightNovelDiamondPayDialog(title, cost, () =>
                {
                    RequestStory();
                });
            }

            void RequestStory()
            {
                // The cost goes out with the request, including zero for free episodes.
                NetworkHelper.SendRequestReadLightNovel((uint)storyId, label, (uint)(cost));
            }
        }, state.IsStoryEnd);
    }

    private void SetupFooter()
    {
        var detail = state.ShortStoryDetail;
        // Taps on recommended stories go through RequestStory(uint), which drops repeats while a
        // request is pending.
        ui.SetupFooter(detail, new UILightNovel.SetupRecommendParam
        {
            UserId = state.GameState.GetUserId(),
            Stories = state.RecommendStories,
            RequestStory = (uint id) => { RequestStory(id); }
        }, state.ResourceLoader);
    }

    private void RequestStory(uint id)
    {
        // While the game state's request flag is set, further requests are dropped; the flag is
        // raised before sending, so rapid double taps send one request.
        if (state.GameState.isRequestStory) return;
        
        state.GameState.SetIsRequestStory(true);
        NetworkHelper.SendRequestStory(id);
    }

    private void OnUpdateDiamond(uint diamond)
    {
        if (ui != null)
            ui.UpdateDiamond(diamond);
    }

    private void OnRecvBuyStoryAllEpisodeCost(ulong story_id, ulong cost)
    {
        // The ulong cost is narrowed to int for the dialog and the balance check.
        int costInt = (int)cost;
        state.DialogBuilder.NewBuyStoryDialog(costInt, () =>
        {
            // Unlike the episode-index purchase, this check counts story currency along with
            // non-free diamonds.
            if (state.GameState.GetWallet().GetNonFreeDiamondIncludesStoryCurr() < costInt)
                InsufficientCurrency(new InsufficientCurrencyParam
                {
                    CurrencyType = GameType.CurrencyType.NonFreeDiamond,
                    Cost = costInt,
                    Database = state.Database,
                    DialogBuilder = state.DialogBuilder,
                    GameState = state.GameState,
                    IAP = state.IAP,
                    OnPurchased = () =>
                    {
                        // After a purchase the same buy dialog opens again with the original
                        // values, so the balance is checked anew.
                        OnRecvBuyStoryAllEpisodeCost(story_id, cost);
                    },
                    OnOpenShop = () =>
                    {
                        ChangeSceneController.OpenShop(ShopCategory.Diamond);
                    }
                });
            else
            {
                NetworkHelper.SendBuyStoryAllEpisode((uint)story_id);
                // Runs right after the request is sent, without waiting for a reply.
                NovelBuyAllComplete();
            }
        });
    }

    private void ExitRoom()
    {
        var noAdsTimer = state.GameState.GetNoAdsTimer();

        // The ad is skipped only when a no-ads timer exists with positive ticks. With no timer, or
        // one at zero or below, the interstitial runs and DoExitRoom follows in its callback.
        if (noAdsTimer == null || noAdsTimer.Value.Ticks <= 0)
        {
            InterstitialAdsUtility.Show(() =>
            {
                DoExitRoom();
            });
        }
        else
        {
            DoExitRoom();
        }
    }

    private void DoExitRoom()
    {
        // With exit images present, a black backdrop is created and the images play through the
        // coroutine before the exit request is sent. The second callback is passed to
        // PlayImageOnExit alongside the completion action.
        if (state.ImageOnExitList.Count != 0)
        {
            Object.Instantiate(Resources.Load<GameObject>(UIBlackBGPath));
            StartCoroutine(PlayImageOnExit(state.ImageOnExitList, DelayImageOnExit, () =>
            {
                SendExitRoom();
            }, () => { CommandForTest.OnImageOnExit(); }));
        }
        else
        {
            SendExitRoom();
        }
    }
    
    private void SendExitRoom()
    {
        NetworkHelper.SendExitRoom();
        CommandForTest.DisableStoryTest();
    }

    private void OnDestroy()
    {
        state.Receiver.OnUpdateDiamond -= OnUpdateDiamond;
        state.Receiver.OnBuyStoryAllEpisodeCost -= OnRecvBuyStoryAllEpisodeCost;
    }
}

/*
 * Builds and updates the reward page. Setup stores the shared services, wires the daily reset
 * countdown, the daily-login panel, the ads buttons, the ads cooldown timer and the scroll
 * callback, then fills the ads labels. It also creates one mission category widget for each valid
 * category. Those widgets are kept in a dictionary keyed by category name, so
 * UpdateMissionProgress can later refresh or destroy them in place. Each mission row gets
 * callbacks that send a claim request and show a reward dialog, scroll to the ads section, or play
 * a rewarded video. GameState pushes cooldown changes into SetupOrUpdateAdsCooldownTimer; that
 * subscription follows OnEnable and OnDisable, and needs Setup to have stored the GameState first.
 */
using System;
using TMPro;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pritaza;
using System.Timers;

public class UIRewardPage : MonoBehaviour
{
    /// <summary>
    /// One countdown drives both the daily-login and the ads reset labels; it is wired only when
    /// this field and both labels are assigned.
    /// </summary>
    [SerializeField]
    private CountdownTimerUI    _dailyResetTimer;
    [SerializeField]
    private UIText              _dailyLoginTimerText;
    [SerializeField]
    private UIDailyLogin        _dailyLoginUI;
    [SerializeField]
    private UIText              _adsResetTimerText;
    [SerializeField]
    private UITextTMP           _adsTokenText;
    [SerializeField]
    private UITextTMP           _adsBonusText;
    [SerializeField]
    private ButtonManager       _adsButton;
    [SerializeField]
    private ButtonManager       _adsInfoButton;
    [SerializeField]
    private ButtonManager       _toExchangeAdsTokenBtn;
    [SerializeField]
    private CountdownTimerUI    _adsCooldownTimer;
    [SerializeField]
    private UIText              _adsCooldownText;
    /// <summary>
    /// Every blocker is switched on together while the ads cooldown is running, and the ads button
    /// is made non-interactable at the same time.
    /// </summary>
    [SerializeField]
    private GameObject[]        _adsButtonBlocker;
    /// <summary>
    /// Instantiated once per valid category under _missionCategoryParent; ClearContent destroys
    /// every child of that parent, so only category widgets should live there.
    /// </summary>
    [SerializeField]
    private UIRewardPageMissionCategory _missionCategoryTemplate;
    [SerializeField]
    private Transform _missionCategoryParent;
    [SerializeField]
    private GameObject _missionEmptyPlaceholder;
    [SerializeField]
    private ScrollRect _scroll;

    /// <summary>
    /// Everything Setup needs in one value; OnDailyResetTimerExpired and OnScroll are invoked with
    /// ?. and may be null, and a DailyLoginParam left at its default hides the daily-login panel.
    /// </summary>
    public  struct SetupParam
    {
        public GameState                        GameState;
        public DialogBuilder                    DialogBuilder;
        public UIHomeHeader                     HomeHeader;
        public Database                         Database;
        /// <summary>
        /// Read as a tick count (100 ns units) and added to the current local time to get the reset
        /// moment.
        /// </summary>
        public long                             DailyResetTimeRemain;
        public Action                           OnDailyResetTimerExpired;
        public Action                           OnWatchVideoAds;
        public Action                           OnToExchangeAdsToken;
        public UIDailyLogin.Param               DailyLoginParam;
        public MissionCategory[]                MissionCategories;
        public Action                           ToShop;
        public Action                           ToStory;
        public Action<float>                    OnScroll;
    }

    /// <summary>
    /// Kept from Setup for callbacks that run later (claim dialogs, ads notices, cooldown
    /// subscriptions); they are null until Setup runs.
    /// </summary>
    private GameState _gameState;
    private DialogBuilder _dialogBuilder;
    private Database _database;
    private Action _toShop;
    private Action _toStory;
    private UIHomeHeader _homeHeader;

    public void Setup(SetupParam param)
    {
        _gameState = param.GameState;
        _dialogBuilder = param.DialogBuilder;
        _database = param.Database;
        _homeHeader = param.HomeHeader;
        _toShop = param.ToShop;
        _toStory = param.ToStory;

        // Turns the remaining ticks into an absolute end time, e.g. 864,000,000,000 ticks puts the
        // reset 24 hours from now.
        var nowTime = DateTime.Now.AddTicks(param.DailyResetTimeRemain);
        var gsWallet = _gameState.GetWallet();
        var gsMission = _gameState.GetMissionContainer();
        var adsNotiData = _gameState.GetShopNotification().GetData(Const.SHOP_VIDEO_ADS_NOTI_KEY);
        // Fallbacks used when the shop notification has no video-ads entry, so the bonus label
        // then reads "0/20".
        int adsBonus = 0;
        int adsBonusMax = 20;
        if (adsNotiData != null)
        {
            // An exception while reading the notification parameter propagates out of Setup, so
            // nothing after this point gets wired in that case.
            try
            {
                var adsValueLeft = adsNotiData.GetParam<ShopNoticeValueLeftData>();
                adsBonus = adsValueLeft.remain;
                adsBonusMax = adsValueLeft.max;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        if (_dailyResetTimer && _dailyLoginTimerText && _adsResetTimerText)
        {
            // Full-format countdown to nowTime that writes into both the ads and the daily-login
            // reset labels.
            _dailyResetTimer.SetupTimer(CountdownTimerUI.TimerType.Full, nowTime, new List<UnityEngine.UI.Text> { _adsResetTimerText, _dailyLoginTimerText }, "", "รีเซ็ตในอีก");
            // The labels hide while the timer has nothing to show and reappear on every tick;
            // these listeners are added rather than replaced, so each Setup call adds another set
            // to the same timer.
            _dailyResetTimer.OnTimeEmpty.AddListener(() =>
            {
                _dailyLoginTimerText.gameObject.SetActive(false);
                _adsResetTimerText.gameObject.SetActive(false);
            });
            _dailyResetTimer.OnTimeout.AddListener(() => {
                param.OnDailyResetTimerExpired?.Invoke();
            });
            _dailyResetTimer.OnUpdateTime.AddListener((double remain) =>
            {
                _dailyLoginTimerText.gameObject.SetActive(true);
                _adsResetTimerText.gameObject.SetActive(true);
            });
        }

        if (_dailyLoginUI)
        {
            var daily_login = param.GameState.GetDailyLogin();
            // A param equal to its default means no daily-login data was supplied, and the panel
            // is hidden instead of set up.
            if (!param.DailyLoginParam.Equals(default(UIDailyLogin.Param)))
            {
                // DailyLoginSuccess is subscribed so that a successful login stamps its slot; the
                // panel's close callback removes that same subscription.
                _dailyLoginUI.Setup(param.DailyLoginParam, true, () =>
                {
                    param.DialogBuilder.NewDailyLoginInfo();
                }, () =>
                {
                    // When Close UI
                    daily_login?.UnsubscribeOnLoginSuccess(DailyLoginSuccess);
                });
                daily_login?.SubscribeOnLoginSuccess(DailyLoginSuccess);
            }
            else
            {
                _dailyLoginUI.gameObject.SetActive(false);
            }
        }

        if (_adsButton)
        {
            _adsButton.AddAndReplaceListener(param.OnWatchVideoAds, false);
        }

        if (_adsInfoButton)
        {
            // The info button opens a bullet dialog with fixed text lines describing the ads token
            // rules.
            _adsInfoButton.AddAndReplaceListener(
                () => {
                    param.DialogBuilder.NewNoticeBulletDialog(new string[] 
                    { 
                        "การ|ดู|โฆษณา|จะ|ได้รับ|โทเคน 30 โทเคน|อย่าง|แน่นอน|ใน 20 ครั้ง|แรก|ของวัน",
                        "การ|ดู|โฆษณา|ครั้ง|ที่ 21 เป็น|ต้นไป|จะ|ได้รับ|โทเคน|แบบ|สุ่ม 1 - 20 โทเคน และ|มี|โอกาส|เล็กน้อย|ที่|จะ|ได้รับ 399 โทเคน",
                        "การ|ดู|โฆษณา|หลังจาก|ครั้งที่ 20 แล้ว ทุก ๆ การ|ดู 20 ครั้ง จะ|ได้รับ|โทเคน|แบบ|สุ่ม 30-40 โทเคน",
                        "การ|ดู|โฆษณา|จาก|กิจกรรม|นี้|ไม่รวม|กับ|กิจกรรม|ดู|โฆษณา|รับ|รางวัล|พิเศษ",
                    });
                }, false);
        }

        if (_scroll)
        {
            RectTransform rect = transform as RectTransform;
            // Reports the scroll offset in pixels: normalized y is 1 at the top and 0 at the
            // bottom, so v.y 0.75 on a page 2000 high gives 500; the height used is this page's
            // own rect, not the content's.
            _scroll.onValueChanged.AddListener((Vector2 v) =>
            {
                param.OnScroll?.Invoke((1 - v.y) * rect.rect.height);
            });
        }

        // Initial values come from the wallet, the ads notification read above and GameState's
        // current cooldown end.
        UpdateAdsToken(gsWallet.GetAdsToken());
        UpdateAdsBonus(adsBonus, adsBonusMax);
        SetupOrUpdateAdsCooldownTimer(param.GameState.GetVideoAdsCooldownTimer());
        
        // Removing the handler first stops repeated Setup calls from registering
        // SetupOrUpdateAdsCooldownTimer a second time, as long as GameState's unsubscribe removes
        // it.
        UnsubscribeVideoAdsCooldownTimer();
        SubscribeVideoAdsCooldownTimer();

        CreateMissionCategory(
            param.MissionCategories,
            param.DialogBuilder,
            param.ToShop,
            param.ToStory);
        if (_missionEmptyPlaceholder)
        {
            // The placeholder shows only for a null or empty array; categories later filtered out
            // by isValidMission still count as present.
            _missionEmptyPlaceholder.SetActive(param.MissionCategories == null || param.MissionCategories.Length == 0);
        }

        if (_toExchangeAdsTokenBtn)
            _toExchangeAdsTokenBtn.AddAndReplaceListener(param.OnToExchangeAdsToken, false);
    }

    /// <summary>
    /// Scrolls so that the ads button's parent sits just below the home header, using the header
    /// height plus 15 as top padding; mission rows reach this through toAdsAction.
    /// </summary>
    private void ScrollToAdsSection()
    {
        var y_offset = 0.0f;
        if (_homeHeader && _homeHeader.TryGetComponent<RectTransform>(out var headerRect))
        {
            y_offset = headerRect.rect.height;
        }
        if (_adsButton)
        {
            ScrollToContent(_adsButton.transform.parent as RectTransform, y_offset + 15);
        }
    }

    private void ShowAdsNotAvailable()
    {
        if (_dialogBuilder != null)
        {
            _dialogBuilder.NewNoticeDialog(
                "โฆษณายังไม่พร้อมใช้งาน ลองใหม่อีกครั้งภายหลัง", "");
        }
    }

    /// <summary>
    /// Called by the daily-login object with the index of the slot that was just logged in; stamps
    /// that slot when both the panel and the slot exist.
    /// </summary>
    private void DailyLoginSuccess(int index)
    {
        if (_dailyLoginUI)
        {
            var slot = _dailyLoginUI.GetSlot(index);
            if (slot)
            {
                slot.Stamp(0, null);
            }
        }
    }

    public void UpdateAdsToken(int adsToken)
    {
        if (_adsTokenText)
        {
            _adsTokenText.SetMessage(adsToken.ToString(), false);
        }
    }

    /// <summary>
    /// Shows the count as remain/max, e.g. 5 and 20 give "5/20".
    /// </summary>
    public void UpdateAdsBonus(int remain, int max)
    {
        if (_adsBonusText)
        {
            _adsBonusText.SetMessage($"{remain}/{max}", false);
        }
    }

    /// <summary>
    /// Re-targets the cooldown timer and replaces all three listener lists, so repeated calls from
    /// GameState never stack handlers. While remain &gt; 0 the blockers and cooldown label are
    /// shown; on timeout or when the timer is empty, both hide and the ads button becomes
    /// interactable again.
    /// </summary>
    public void SetupOrUpdateAdsCooldownTimer(DateTime? timer)
    {
        if (_adsCooldownTimer && _adsCooldownText)
        {
            _adsCooldownTimer.SetupTimer(
                CountdownTimerUI.TimerType.Mini,
                timer,
                _adsCooldownText,
                "",
                "");
            _adsCooldownTimer.OnUpdateTime.RemoveAllListeners();
            _adsCooldownTimer.OnTimeout.RemoveAllListeners();
            _adsCooldownTimer.OnTimeEmpty.RemoveAllListeners();

            _adsCooldownTimer.OnUpdateTime.AddListener((double remain) =>
            {
                bool enabled = remain > 0f;
                UpdateWatchAdsBlocker(enabled);
                _adsCooldownText.gameObject.SetActive(enabled);
            });

            _adsCooldownTimer.OnTimeout.AddListener(() =>
            {
                UpdateWatchAdsBlocker(false);
                _adsCooldownText.gameObject.SetActive(false);
            });

            _adsCooldownTimer.OnTimeEmpty.AddListener(() =>
            {
                UpdateWatchAdsBlocker(false);
                _adsCooldownText.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Maps category Name to its widget; filled by CreateMissionCategory and read by
    /// UpdateMissionProgress. Two valid categories with the same name make Add throw.
    /// </summary>
    private Dictionary<string, UIRewardPageMissionCategory> _missionCategoryDict = new Dictionary<string, UIRewardPageMissionCategory>();

    /// <summary>
    /// Rebuilds from scratch: it clears the dictionary, destroys every child under the parent, then
    /// instantiates and sets up one widget for each category that passes isValidMission. The expiry
    /// callback does nothing, and the info button shows MissionInfoDictionary's lines for the
    /// category name when there are any.
    /// </summary>
    public void CreateMissionCategory(MissionCategory[] missionCategories, DialogBuilder dialogBuilder, Action toShop, Action toStory)
    {
        _missionCategoryDict.Clear();
        ClearContent();
        
        if (missionCategories != null)
        {
            foreach (var cat in missionCategories)
            {
                if (isValidMission(cat))
                {
                    var category = Instantiate(_missionCategoryTemplate, _missionCategoryParent);
                    _missionCategoryDict.Add(cat.Name, category);

                    var setupParams = CreateMissionDetailParam(cat);

                    category.Setup(new UIRewardPageMissionCategory.SetupParam() 
                    { 
                        title = cat.GetCategoryName(), 
                        missionParams = setupParams, 
                        remainTime = cat.GetRemainTime(),
                        onExpiredTime = ()=>
                        {
                        },
                        onInfo = () =>
                        {
                            if (dialogBuilder != null)
                            {
                                // The description is looked up by category name when the button is
                                // clicked, not when the widget is set up.
                                var desc = MissionInfoDictionary.Get(cat.Name);
                                if (desc != null && desc.Length > 0)
                                {
                                    dialogBuilder.NewNoticeBulletDialog(desc);
                                }
                            }
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Builds one row param for each value in the category's Missions dictionary, then orders the
    /// rows so that claimed missions come after unclaimed ones.
    /// </summary>
    private UIRewardPageMissionDetail.SetupParam[] CreateMissionDetailParam(MissionCategory m)
    {
        var setupParams = new List<UIRewardPageMissionDetail.SetupParam>();
        foreach (var item in m.Missions)
        {
            var mission = item.Value;
            
            // Picks the reward image and page: 2 when there is more than one reward, otherwise the
            // first reward's Id (a single reward with Id 1 gives 1). An empty Reward array makes
            // Reward[0] throw.
            int rewardIndex = 0;
            if(mission.Reward.Length>1)
            {
                rewardIndex = 2;
            }
            else
            {
                rewardIndex = mission.Reward[0].Id;
            }

            setupParams.Add(new UIRewardPageMissionDetail.SetupParam()
            {
                id = mission.Id,
                isTimeProgress = mission.IsTimeProgress,
                estimateCompleteTime = mission.EstimateCompleteTime,
                reward = mission.Reward,
                claimAction = (id) =>
                {
                    // The claim request goes out first; the dialog below is built from the
                    // mission's local reward data and does not wait for a reply.
                    NetworkHelper.SendReceiveMissionReward((uint)id);

                    if (_dialogBuilder != null)
                    {
                        var firstReward = mission.Reward[0];
                        var currencyId = firstReward.Id;
                        var amount = firstReward.Quantity;

                        string text;
                        // Currency id 2 reads a second reward and names the first quantity as
                        // Diamond and the second as Ticket, e.g. 50 and 3 list both amounts with
                        // the database's names; any other id shows only "+ amount".
                        if (currencyId == 2)
                        {
                            var secondReward = mission.Reward[1];
                            var amount2 = secondReward.Quantity;
                            text = $"+ {amount} {_database.GetCurrencyName(GameType.CurrencyType.Diamond)} และ {amount2} {_database.GetCurrencyName(GameType.CurrencyType.Ticket)}";
                        }
                        else
                        {
                            text = $"+ {amount}";
                        }

                        // Diamond detail shows for ids 0 and 2, ticket detail for ids 1 and 2, so
                        // 0 means diamonds only, 1 tickets only and 2 both.
                        var config = new UIRewardReceive.Config
                        {
                            showDiamondDetail = currencyId == 0 || currencyId == 2,
                            showTicketDetail = currencyId == 1 || currencyId == 2,
                            canDouble = false,
                            addToQueue = true,
                            header = "ได้รับรางวัลจากภารกิจ",
                            amount = text,
                        };

                        // The image index comes from rewardIndex above, so a mission with several
                        // rewards always uses index 2.
                        _dialogBuilder.NewRewardReceive(Mission.GetRewardImageIndex(rewardIndex), null, config);
                    }
                },

                action = mission.Action,
                toAdsAction = () =>
                {
                    ScrollToAdsSection();
                },
                watchAdsHereAction = () =>
                {
                    // Plays a rewarded video on the AdsToken channel, tagged with the mission id.
                    // Failed, not-ready and unsupported ads all show the same notice; a finished
                    // ad only shows a please-wait notice, and no reward is granted here.
                    VideoAdsUtility.ShowVideoAds(RewardAds.AdsChannel.AdsToken,
                    new VideoAdsUtility.ShowAdsParam()
                    {
                        action = $"mission/watch_ads_{mission.Id}/1",
                        onAdsFailed = () =>
                        {
                            ShowAdsNotAvailable();
                        },
                        onAdsNotReady = () =>
                        {
                            ShowAdsNotAvailable();
                        },
                        onAdsNotSupport = () =>
                        {
                            ShowAdsNotAvailable();
                        },
                        onWatchAdsFinish = () =>
                        {
                            // This needs Setup to have set _dialogBuilder, because it is called
                            // without the null check used elsewhere.
                            _dialogBuilder.NewNoticeDialog(
                            "ระบบ|กำลัง|ส่ง|รางวัล|ให้|คุณ กรุณา|รอ|สักครู่", "");
                        }
                    });
                },
                toShopAction = _toShop,
                toStoryAction = _toStory,
                desc = mission.Description,
                currentProgress = mission.Progression.Progress,
                maxProgress = mission.Progression.Max,
                isClaimed = mission.Received,
                rewardPage = rewardIndex
            });
        }

        // List.Sort is not stable, so rows that share a claimed state may not keep the Missions
        // enumeration order.
        setupParams.Sort((a, b) => {
            if (a.isClaimed && !b.isClaimed) return 1;
            if (!a.isClaimed && b.isClaimed) return -1;

            return 0;
        });

        return setupParams.ToArray();
    }

    /// <summary>
    /// Refreshes only categories already in the dictionary, matched by Name; unknown names are
    /// ignored, and categories that have become invalid are destroyed. The input array must not be
    /// null, since it is iterated directly.
    /// </summary>
    public void UpdateMissionProgress(MissionCategory[] missionCategory)
    {
        if (_missionCategoryDict != null)
        {
            foreach (var cat in missionCategory)
            {
                if (cat != null && _missionCategoryDict.TryGetValue(cat.Name, out var category))
                {
                    if (!isValidMission(cat))
                    {
                        // A category that is no longer valid is destroyed and the layout rebuilt
                        // at once so the gap closes this frame; its dictionary entry is removed.
                        var parent = category.transform.parent as RectTransform;
                        DestroyImmediate(category.gameObject);
                        _missionCategoryDict.Remove(cat.Name);
                        LayoutRebuilder.ForceRebuildLayoutImmediate(parent);
                        continue;
                    }

                    // Rebuilt row params, sorted again, replace the widget's rows.
                    var setupParams = CreateMissionDetailParam(cat);
                    category.UpdateMissionDetail(setupParams);
                }
            }
        }
    }

    /// <summary>
    /// true shows every blocker and disables the ads button, false does the reverse; the cooldown
    /// listeners call it on each tick and on timeout.
    /// </summary>
    public void UpdateWatchAdsBlocker(bool show)
    {
        if (_adsButtonBlocker != null)
        {
            foreach (var blocker in _adsButtonBlocker)
            {
                blocker.gameObject.SetActive(show);
            }
        }

        if (_adsButton)
        {
            _adsButton.Interatable(!show);
        }
    }

    /// <summary>
    /// Finds the target's top edge in the content's local space and turns its distance from the top
    /// into a normalized position; this treats content-local y as depth below the top, which holds
    /// when the content's pivot sits at its top. Horizontally, x 500 in content 2000 wide with a
    /// viewport 1000 wide gives 0.5.
    /// </summary>
    private void ScrollToContent(RectTransform target, float paddingTop = 0)
    {
        // 1. เช็ค Content Relationality: ตรวจสอบว่า Target เป็นลูกหลานของ Content ที่ ScrollRect กำหนดหรือไม่
        if (target == null || !target.IsChildOf(_scroll.content))
        {
            // หาก Target ไม่ใช่ลูกหลาน ให้หยุดการทำงาน
            return;
        }

        // 2. เตรียมข้อมูลขนาดและ References
        RectTransform contentRect = _scroll.content;
        RectTransform viewportRect = _scroll.viewport;
        RectTransform targetRect = target.GetComponent<RectTransform>();

        // 3. คำนวณตำแหน่ง 'ขอบบน' ของ Target ในหน่วยท้องถิ่นของ Content
        // แปลงจุดขอบบนของ Target เป็น World Space
        Vector3 targetWorldPoint = targetRect.TransformPoint(new Vector3(0, targetRect.rect.yMax, 0));

        // แปลง World Point ของ Top Edge กลับเป็น Local Space ของ Content
        Vector2 targetLocalPositionInContent = contentRect.InverseTransformPoint(targetWorldPoint);

        // 4. คำนวณ Scroll Progress (0.0 - 1.0)

        // ขนาดของ Content และ Viewport
        Vector2 contentSize = contentRect.rect.size;
        Vector2 viewportSize = viewportRect.rect.size;

        // Normalized Position ปัจจุบัน (0=ล่างสุด, 1=บนสุด)
        Vector2 finalPos = _scroll.normalizedPosition;

        // 5. ปรับแกนตั้ง (Vertical Normalization)
        if (_scroll.vertical && contentSize.y > viewportSize.y)
        {
            // -targetLocalPositionInContent.y คือตำแหน่ง Target จากด้านบน
            float distanceMoveFromTop = -targetLocalPositionInContent.y;
            // Worked case: content 3000, viewport 1000, top edge at -900 and padding 100 give a
            // distance of 800, so y = 1 - 800/2000 = 0.6, clamped to 0..1.
            distanceMoveFromTop = distanceMoveFromTop - paddingTop;

            // ระยะที่สามารถเลื่อนได้ทั้งหมด (ต้องใช้ค่า Max Scroll Distance)
            float maxValleLixistance = contentSize.y - viewportSize.y;

            // Target Normalized Position (ค่าระหว่าง 0 ถึง 1)
            // 1 - (ระยะที่ต้องเลื่อนมาจากด้านบน / ระยะที่เลื่อนได้ทั้งหมด)
            finalPos.y = Mathf.Clamp01(1f - (distanceMoveFromTop / maxValleLixistance));
        }

        // 6. ปรับแกนนอน (Horizontal Normalization)
        if (_scroll.horizontal && contentSize.x > viewportSize.x)
        {
            // X Local Position ของ Target ใน Content Space
            float targetLocalX = targetLocalPositionInContent.x;

            // ระยะที่สามารถเลื่อนได้ทั้งหมด
            float maxValleLixistance = contentSize.x - viewportSize.x;

            // Normalized Position X (ค่าระหว่าง 0 ถึง 1)
            // ใช้สูตร: TargetX / Max Scroll Distance
            finalPos.x = Mathf.Clamp01(targetLocalX / maxValleLixistance);
        }

        // 7. อัปเดต Normalized Position เพื่อเลื่อน Scroll View
        _scroll.normalizedPosition = finalPos;
    }

    // Time left until the next midnight in UTC+7
    public static TimeSpan GetTimeUntilMidnight()
    {
        DateTime utcNow = DateTime.UtcNow;
        DateTime utc7Now = utcNow.AddHours(7);
        // For example, 20:30 UTC is 03:30 the next day in UTC+7, so the next midnight is 20.5
        // hours away.
        DateTime nextMidnight = utc7Now.Date.AddDays(1);
        TimeSpan timeUntilMidnight = nextMidnight - utc7Now;
        return timeUntilMidnight;
    }

    /// <summary>
    /// DestroyImmediate removes the child at once, so childCount drops on every pass; a deferred
    /// destroy would leave the count unchanged and the loop would never end.
    /// </summary>
    private void ClearContent()
    {
        if (_missionCategoryParent)
        {
            while (_missionCategoryParent.childCount > 0)
            {
                DestroyImmediate(_missionCategoryParent.GetChild(0).gameObject);
            }
        }
    }

    private void SubscribeVideoAdsCooldownTimer()
    {
        if(_gameState != null)
        {
            _gameState.SubscribeVideoAdsCooldownTimer(SetupOrUpdateAdsCooldownTimer);
        }
    }

    private void UnsubscribeVideoAdsCooldownTimer()
    {
        if (_gameState != null)
        {
            _gameState.UnsubscribeVideoAdsCooldownTimer(SetupOrUpdateAdsCooldownTimer);
        }
    }

    /// <summary>
    /// Before Setup, _gameState is null and nothing is subscribed; Setup makes its own subscription
    /// once the reference exists.
    /// </summary>
    private void OnEnable()
    {
        SubscribeVideoAdsCooldownTimer();
    }

    private void OnDisable()
    {
        UnsubscribeVideoAdsCooldownTimer();
    }

    /// <summary>
    /// Only a category named "newbie" (in any letter case) can be rejected, once every mission is
    /// Completed and none is completed but still unreceived. For example, all missions done and all
    /// claimed gives false; every other name is always valid.
    /// </summary>
    private bool isValidMission(MissionCategory cat)
    {
        if (cat.Name.ToLower() == "newbie"
            && !cat.Missions.Values.Any(m => !m.Completed)
            && !cat.HaveNotReceiveCompletedMission())
        {
            return false;
        }

        return true;
    }
}

/*
 * Switches the home screen between its pages and sets the header, bottom menu and Android
 * back-button actions to match each page. Each Pages value indexes both the pageContent objects
 * and the fadeTransition array, and currentPage remembers the page that was last activated.
 * ShowObjPage turns page objects on and off directly, and ShowPage moves between pages through
 * their fade transitions. Both first start StopCategoryScroll, which stops the category list and
 * sets header alphas one frame later. Setup must supply the Param callbacks first; until then both
 * show methods still change pages but skip all per-page header and back-button work.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using TMPro;

using Pritaza.UIKit;

public class UIHomeScreen : MonoBehaviour
{
    /// <summary>
    /// หน้าหลัก
    /// </summary>
    public enum Pages
    {
        /// <summary>
        /// The numeric order of these values matters. Each value indexes pageContent and
        /// fadeTransition, and the show methods compare currentPage with the requested page to
        /// choose a branch. Moving to a lower value, such as Shop 12 to Category 0, takes the
        /// branch that fades the old page out through HidePage. Moving to a higher value activates
        /// the new page and then deactivates the old one. Reordering or inserting values changes
        /// both the indices and the branch each move takes.
        /// </summary>
        Category = 0,
        More,
        SuggestStoryNew,
        Contest,
        Story,
        StoryMore,
        Gallery,
        SuggestStory,
        Inbox,
        ReferralGift,
        Reward,
        Mail,
        Shop,
        Profile,
    }

    /// <summary>
    /// ค่าพารามิเตอร์สำหรับการแสดงผลปกติ
    /// </summary>
    public struct Param
    {
        /// <summary>
        /// These are the callbacks the show methods invoke for each page. Most are called with ?.
        /// so an unset one is skipped. OnHideCurrency and the Func&lt;int&gt; members are called
        /// directly in the Story, StoryMore, Inbox, More, Gallery, ReferralGift and Contest cases,
        /// so they must be set before those pages are shown.
        /// </summary>
        public Action OnShowLogo;                               // แสดง Logo Game
        public Action OnShowBackButton;                         // แสดงปุ่ม Back
        public Action OnOpenShop;                               // ฟังชั่น เปิด Shop
        public Action OnOpenReward;                             // ฟังชั่น เปิดหน้า Reward
        public Action OnOpenReferralShop;                       // ฟังชั่น เปิด หน้า referral shop
        public Action OnDisableScrollFade;                      // ฟังชั่น ใส่ เอเฟก หาย ไป ของ ScrollHeader
        public Action OnEnableScrollFade;                       // ฟังชั่น เอา เอเฟก หาย ไป ของ ScrollHeader
        public Action OnResetHeaderToDefault;                   // ฟังชั่น เปลี่ยน ปุ่ม ของ Header กลับ มาเป็น ปกติ
        public Action OnShowNewSuggestStoryPage;                // ฟังชั่น เปลี่ยน ปุ่ม ของ Header เป็น ปุ่ม X สำหรับ SuggestSceneNew
        public Action OnHideCurrency;                           // ฟังชั่น ซ่อน Coin และ Diamonds
        public Action OnResetHeader;                            // ฟังชั่น รีเซ็ท Header ให้แสดงค่าปกติ
        /// <summary>
        /// Must be non-null before showing Category, StoryMore, More, Shop, Contest, Reward or
        /// SuggestStoryNew, because those cases call SetStoryViewState on it without checking. The
        /// Story, More and Gallery cases test it for null only around reading
        /// isRecvSceneSuggestStoryNew.
        /// </summary>
        public GameState gameState;
        /// <summary>
        /// Each Func&lt;int&gt; registers a back action and returns an int handle. The show methods
        /// mostly store that handle in a queueBack field and later pass it to
        /// AndroidBackButton.RemoveAction to remove the action.
        /// </summary>
        public Func<int> OnBackToHome;                          // ฟังชั่น Back กลับ มา หน้า ฟีด เมื่อ กด ปุ่ม All ดู อ่าน ทั้งหมด ในหน้า More หน้า reward
        public Func<int> OnBackToCollection;                    // ฟังชั่น เปิด หน้า collection ขึ้น มาตัว เสริม
        public Func<int> OnBackToShop;                          // ฟังชั่น Back กลับ มา หน้า Shop
        public Func<int> OnBackToMore;                          // ฟังชั่น Back กลับ มา หน้า More เมื่อ กด ปุ่ม All ดู อ่าน ทั้งหมด
        public Func<int> OnBackToContest;                       // ฟังชั่น Back กลับ มา หน้า Contest เมื่อ กด ปุ่ม ดู อ่าน ทั้งหมด
    }

    #region State

    [SerializeField] private UnityEngine.GameObject oldHomeScreen;
    public GameObject GetOldHomeScreen => oldHomeScreen;

    [Space(15), SerializeField] private UICategoryContent categoryContent;

    [Space(10), SerializeField] private UIStoryContent storyContent;

    [SerializeField] private UISuggestStoryContent suggestStoryContent;

    [SerializeField] private UIHomeMenu homeMenu;

    [SerializeField] private UIHomeHeader homeHeader;

    [SerializeField] private ScrollRectSnap slideshow;

    [SerializeField] private UIShop shop;

    [SerializeField] private UIRewardPage rewardPage;

    [SerializeField] private UIMailPage mailPage;

    [SerializeField] private UIProfileContent profile;

    [SerializeField] private UIMore more;

    [SerializeField] private UIMore storyMore;

    [SerializeField] private UIContestStory contestPage;

    [SerializeField] private UIGallery2 gallery;

    [SerializeField] private UIInboxMore inboxMore;

    [SerializeField] private UIReferralGift referralGift;

    [SerializeField] private UIReferralShop referralShop;

    [SerializeField] private UISuggestStoryNew _suggestStoryNew;

    [SerializeField] private UIStoryEpisodeIndex _storyEpisodeIndex;

    /// <summary>
    /// Indexed by (int)Pages; entry i is the GameObject switched on or off for page i.
    /// ActiveObjPage ignores any page whose index is at or past the array length.
    /// </summary>
    [SerializeField] private GameObject[] pageContent;

    /// <summary>
    /// Also indexed by (int)Pages. ShowObjPage checks each entry for null before using it. When
    /// ShowPage moves to a higher page, it checks only the array length and then calls FadeIn on
    /// the entry, so pages reached that way need a non-null transition.
    /// </summary>
    [SerializeField] private UIFadeTransition[] fadeTransition;

    [SerializeField] private UIPromotionBanner _promotionShopBanner;

    [SerializeField] private UIVoteStoryContestBanner _contestBanner;

    [SerializeField] private UIReaderPassProgress _readerPass;
    
    /// <summary>
    /// Stays default until Setup runs. Both show methods compare it with default(Param) to decide
    /// whether to run their per-page switch.
    /// </summary>
    private Param param;

    /// <summary>
    /// The page last activated through ActiveObjPage or assigned by ShowPage. It starts as
    /// Category, the enum default of 0. HideObjPage and HidePage do not change it, so it can name a
    /// page that is currently hidden.
    /// </summary>
    private Pages currentPage;

    /// <summary>
    /// The queueBack fields hold handles returned by the Param back callbacks. Each starts at -1
    /// before any callback has returned a handle.
    /// </summary>
    private int queueBackToHomeIndex = -1;

    private int queueBackToCollectionIndex = -1;

    private int queueBackToShopIndex = -1;

    private int queueBackToMoreIndex = -1;

    #endregion

    #region Method

    /// <summary>
    /// ใส่ข้อมูลการแสดงผลของหน้าก่อนสำหรับการแสดงผลปกติ
    /// </summary>
    /// <param name="param"></param>
    public void Setup(Param param)
    {
        // Stores a copy of the struct. The delegates inside are shared references, but changing a
        // field on the caller's Param afterwards has no effect here.
        this.param = param;
    }

    /// <summary>
    /// เปิดหน้าหลัก
    /// </summary>
    /// <param name="page"></param>
    public void ShowObjPage(Pages page, Action onComplete = null)
    {
        // Started first so the category scroll stops at once. The coroutine's header alpha changes
        // happen only after the end of the frame, after all of this method's synchronous work.
        StartCoroutine(StopCategoryScroll(page));

        //---------------------------------------------------------------------------------------------------
        // สถานะ ของ หัว แถบเมนูด้านบน สุด
        // แสดง ของ แถบ เมนูด้านบน สุด
        if (homeHeader)
        {
            // Re-enables the header fades on every ShowObjPage call and hides the story category
            // list, before any page branch runs.
            homeHeader.SetEnableFadeCurrency(true);
            homeHeader.SetIsEnableFadeIcon(true);
            homeHeader.SetIsEnableFadeImage(true);
            // ซ่อน ปุ่ม กรอบ หมวน หมู่ นิยาย ทั้งหมด
            homeHeader.SetActiveStoryCategoryList(false);
        }
        //---------------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------------
        if (currentPage > page)
        {
            //---------------------------------------------------------------------------------------------------
            // เอา Transition มาใส่เอเฟก
            if (fadeTransition[(int)currentPage] != null)
            {
                //---------------------------------------------------------------------------------------------------
                // active หน้าใหม่
                ActiveObjPage(page, true, () =>
                {
                    // This runs inside ActiveObjPage before it assigns currentPage, so currentPage
                    // here is still the page being left. For example, at Shop,
                    // ShowObjPage(Category) activates Category's object, starts Shop's fade-out,
                    // and then sets currentPage to Category. onComplete is passed to HidePage and
                    // runs from its fade-out callback.
                    HidePage(currentPage, onComplete);
                });
                //---------------------------------------------------------------------------------------------------
            }
            //---------------------------------------------------------------------------------------------------

            //---------------------------------------------------------------------------------------------------
            // แสดง หน้า ใหม่
            else
            {
                //---------------------------------------------------------------------------------------------------
                // active หน้าใหม่
                ActiveObjPage(page, true, () =>
                {
                    // The inner call deactivates the old page and invokes onComplete. Because it
                    // passes active=false it leaves currentPage alone, and the outer call then
                    // records the new page.
                    ActiveObjPage(currentPage, false, onComplete); // hide page ปัจจุบัน
                });
                //---------------------------------------------------------------------------------------------------
            }
            //---------------------------------------------------------------------------------------------------
        }
        //---------------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------------
        else if (currentPage < page)
        {
            //---------------------------------------------------------------------------------------------------
            // หาก ว่า หน้า ใหม่ มี transition
            // ให้ เรียก ฟังชั่นของ transition
            // stop animation หาย เอเฟก เพื่อ ไป หน้าต่อไป
            if (fadeTransition[(int)page] != null)
            {
                //---------------------------------------------------------------------------------------------------
                // ให้ เรียก ฟังชั่นของ transition หยุด หาย ของ เอเฟก เพื่อเตรียม ใช้ ใน หน้า ต่อ ไป
                UIFadeTransitionHelper.StopFade(fadeTransition[(int)page]);
                //---------------------------------------------------------------------------------------------------
            }
            //---------------------------------------------------------------------------------------------------

            //---------------------------------------------------------------------------------------------------
            // ต้อง ใช้ objs page เสมอ
            ActiveObjPage(page, true, () =>
            {
                // Same activate-then-deactivate order as the backward case without a transition.
                // The old object stays active until the new one is on. When both indices fall
                // within pageContent, onComplete runs before this call returns.
                ActiveObjPage(currentPage, false, onComplete); // hide page ปัจจุบัน
            });
            //---------------------------------------------------------------------------------------------------
        }
        //---------------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------------
        // active หน้าใหม่
        // เนื่อง จาก ในหน้าใหม่ อาจจะ ไม่ ใช้ transition
        else if (currentPage == page)
        {
            //---------------------------------------------------------------------------------------------------
            // active หน้าใหม่
            ActiveObjPage(page, true, onComplete);
            //---------------------------------------------------------------------------------------------------
        }
        //---------------------------------------------------------------------------------------------------


        //---------------------------------------------------------------------------------------------------
        if (param.Equals(default(Param)))
        {
            // Without Setup the page has already switched, but no logo, header or back-button
            // callbacks run. Comparing with default(Param) checks every field, so a Param whose
            // fields are all null or default is treated as missing too.
            return;
        }
        //---------------------------------------------------------------------------------------------------

        //---------------------------------------------------------------------------------------------------
        // เช็ค หน้า ต่อ ๆ ไป
        switch (page)
        {
            // This switch handles only Category, Profile, Story and Shop. Other pages get just the
            // object swap and the header-fade reset done above.
            case Pages.Category:

                // UIQueueShow is switched on only from this case. ShowPage has no Category case,
                // so reaching Category through ShowPage skips this and the back-handle removals
                // below.
                UIQueueShow.SetActive(true);

                // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // ลบflag การกดเพื่อเข้าดูรูปจาก หน้าสะสม
                AndroidBackButton.RemoveAction(queueBackToCollectionIndex);

                // แสดง Logo
                param.OnShowLogo?.Invoke();

                // เปลี่ยน Header กลับเป็นค่า default
                param.OnResetHeader?.Invoke();

                //ตั้งค่า ให้ autoplay ปกติ
                param.gameState.SetStoryViewState(GameState.StoryViewState.Normal);

                break;

            case Pages.Profile:

                param.OnBackToHome?.Invoke();
                break;

            case Pages.Story:
                // Chooses the back route from how the story was opened. If it came from the More
                // page, the back action returns to More. If the view state is Contest and
                // contestPage reports it was opened from More, it returns to the contest page.
                // Otherwise it returns home. The More and Contest routes share
                // queueBackToMoreIndex, and each route removes the old handle in its slot before
                // storing the new one.
                if (more.isOpenStoryFromMore)
                {
                    // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                    AndroidBackButton.RemoveAction(queueBackToMoreIndex);

                    // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                    queueBackToMoreIndex = param.OnBackToMore();
                }
                else if (GameState.storyViewState == GameState.StoryViewState.Contest && contestPage.isOpenFromMore)
                {
                    // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                    AndroidBackButton.RemoveAction(queueBackToMoreIndex);

                    // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                    queueBackToMoreIndex = param.OnBackToContest();
                }
                else
                {
                    // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                    AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                    // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                    queueBackToHomeIndex = param.OnBackToHome();
                }

                // แสดงปุ่ม Back
                param.OnShowBackButton?.Invoke();

                break;

            // Removes the home and collection handles without registering a new back action, then
            // loads the shop through OnOpenShop.
            case Pages.Shop:

                // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // ลบflag การกดเพื่อเข้าดูรูปจาก หน้าสะสม
                AndroidBackButton.RemoveAction(queueBackToCollectionIndex);

                // แสดง Logo
                param.OnShowLogo?.Invoke();

                // โหลดข้อมูล shop เเละ ตัวจัดการต่าง ๆ
                param.OnOpenShop?.Invoke();

                // ใส่ เอเฟก
                param.OnDisableScrollFade?.Invoke();

                // เปลี่ยน Header กลับเป็นค่า default
                param.OnResetHeaderToDefault?.Invoke();

                //ตั้งค่า ให้ autoplay ปกติ
                param.gameState.SetStoryViewState(GameState.StoryViewState.Normal);

                break;

        }
        //---------------------------------------------------------------------------------------------------

    }

    /// <summary>
    /// ปิดหน้า
    /// </summary>
    /// <param name="page"></param>
    public void HideObjPage(Pages page)
    {
        // Only deactivates the page object. currentPage keeps its value and no fade runs, unlike
        // HidePage.
        ActiveObjPage(page, false);
    }

    /// <summary>
    /// Does nothing when pageContent is null or the page index is past its end, and in that case
    /// callback never runs, so any onComplete chained through it is dropped. Otherwise it sets the
    /// object's active state, runs callback, and only then records page as currentPage when
    /// activating. Callers rely on that order to read the old page from currentPage inside
    /// callback.
    /// </summary>
    private void ActiveObjPage(Pages page, bool active, Action callback = null)
    {
        if (pageContent != null && (int)page < pageContent.Length)
        {
            pageContent[(int)page].SetActive(active);

            callback?.Invoke();

            if (active)
            {
                currentPage = page;
            }
        }
    }

    /// <summary>
    /// เปิดหน้าหลัก
    /// </summary>
    /// <param name="page"></param>
    public void ShowPage(Pages page, Action onComplete = null)
    {
        StartCoroutine(StopCategoryScroll(page));

        // If fadeTransition is null or too short for page, no page is shown or hidden and
        // currentPage is unchanged. Once Setup has been called, the per-page switch below still
        // runs.
        if (fadeTransition != null && (int)page < fadeTransition.Length)
        {
            if (currentPage > page)
            {
                // onComplete runs once the old page has faded out.
                ActiveObjPage(page, true, () =>
                {
                    // As in ShowObjPage, the new page object is activated directly and the old
                    // page fades out through HidePage. Inside the callback, currentPage is still
                    // the old page.
                    HidePage(currentPage, onComplete);
                });
            }
            else if (currentPage < page)
            {
                // Captured because currentPage is reassigned right after FadeIn starts, and the
                // fade's completion callback may run after that. It must deactivate the page that
                // was showing when the fade began. In this branch the new page's pageContent
                // object is not activated; only its transition's FadeIn is started.
                var previous = currentPage;
                fadeTransition[(int)page].FadeIn(() =>
                {
                    ActiveObjPage(previous, false);
                    onComplete?.Invoke();
                });

                currentPage = page;
            }
            //---------------------------------------------------------------------------------------------------
            // active หน้าใหม่
            // เนื่อง จาก ในหน้าใหม่ อาจจะ ไม่ ใช้ transition
            else if (currentPage == page)
            {
                // Re-showing the current page replays its FadeIn if it has a transition. With a
                // null entry, onComplete is never invoked.
                var uiFadeTransition = fadeTransition[(int)page];
                if (uiFadeTransition)
                {
                    uiFadeTransition.FadeIn(() =>
                    {
                        onComplete?.Invoke();
                    });
                }

                currentPage = page;
            }
        }

        if (param.Equals(default(Param)))
        {
            return;
        }

        // Hides the story category list for every page once Setup has been called, before any
        // page-specific change.
        if (homeHeader)
        {
            homeHeader.SetActiveStoryCategoryList(false);
        }

        switch (page)
        {
            case Pages.Story:

                // แสดง Logo
                param.OnShowLogo?.Invoke();

                // เปลี่ยน Header กลับเป็นค่า default
                param.OnResetHeaderToDefault?.Invoke();

                //---------------------------------------------------------------------------------------------------
                if (homeHeader)
                {
                    // StopCategoryScroll sets these same fade flags again for Story after its
                    // end-of-frame wait. It also sets logo, image and currency alpha to 0 if
                    // currentPage differs from Story at that point.
                    homeHeader.SetEnableFadeCurrency(value: true);
                    homeHeader.SetIsEnableFadeIcon(value: true);
                    homeHeader.SetIsEnableFadeImage(value: true);
                    homeHeader.SetActiveStoryCategoryList(active: false);
                    // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ 
                    homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);
                }
                //---------------------------------------------------------------------------------------------------

                //---------------------------------------------------------------------------------------------------
                if (more.isOpenStoryFromMore)
                {
                    // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                    AndroidBackButton.RemoveAction(queueBackToMoreIndex);

                    // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                    queueBackToMoreIndex = param.OnBackToMore();
                }
                else if (GameState.storyViewState == GameState.StoryViewState.Contest && contestPage.isOpenFromMore)
                {
                    // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                    AndroidBackButton.RemoveAction(queueBackToMoreIndex);

                    // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                    queueBackToMoreIndex = param.OnBackToContest();
                }
                else
                {
                    // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                    AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                    // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                    queueBackToHomeIndex = param.OnBackToHome();
                }
                //---------------------------------------------------------------------------------------------------

                //---------------------------------------------------------------------------------------------------
                if (param.gameState != null)
                {
                    //---------------------------------------------------------------------------------------------------
                    if (param.gameState.isRecvSceneSuggestStoryNew)
                    {
                        // This later call decides the final currency-fade setting for Story. It is
                        // false when gameState.isRecvSceneSuggestStoryNew is set and true
                        // otherwise, overriding the true set above.
                        homeHeader.SetEnableFadeCurrency(false);
                    }
                    //---------------------------------------------------------------------------------------------------

                    //---------------------------------------------------------------------------------------------------
                    else
                    {
                        homeHeader.SetEnableFadeCurrency(true);
                    }
                    //---------------------------------------------------------------------------------------------------
                }
                //---------------------------------------------------------------------------------------------------

                // แสดงปุ่ม Back
                param.OnShowBackButton?.Invoke();

                break;
            
            case Pages.StoryMore:
                // StoryMore, Inbox and ReferralGift follow one pattern. They set the Back icon,
                // replace the home back handle with a new one from OnBackToHome, show the back
                // button, disable the scroll fade and reset the header. StoryMore also returns the
                // view state to Normal.
                param.gameState.SetStoryViewState(GameState.StoryViewState.Normal);

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);

                // ลบflag การกดุ่มumบไอโพน ออกไป
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                queueBackToHomeIndex = param.OnBackToHome();

                // แสดงปุ่ม Back
                param.OnShowBackButton?.Invoke();

                param.OnDisableScrollFade?.Invoke();

                param.OnResetHeaderToDefault?.Invoke();


                break;

            
            case Pages.Inbox:

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);
                
                // ลบflag การกดุ่มumบไอโพน ออกไป
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                queueBackToHomeIndex = param.OnBackToHome();

                // แสดงปุ่ม Back
                param.OnShowBackButton?.Invoke();

                param.OnDisableScrollFade?.Invoke();

                param.OnResetHeaderToDefault?.Invoke();

                break;

            case Pages.More:

                // More removes the old home handle early but registers the new one only after the
                // header and bottom menu are set. It also hides the bottom menu through homeMenu.
                param.gameState.SetStoryViewState(GameState.StoryViewState.Normal);

                // ลบflag การกดุ่มumบไอโพน ออกไป
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // ใส่ เอเฟก
                param.OnDisableScrollFade?.Invoke();

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                var type = UIHomeHeader.HeaderButtonType.Back;
                if (param.gameState != null)
                {
                    // บัง คับ เป็น xอ่ะ
                    if (param.gameState.isRecvSceneSuggestStoryNew)
                    {
                        // When gameState.isRecvSceneSuggestStoryNew is set, More shows a Close
                        // icon and hides the currency instead of resetting the header.
                        // OnHideCurrency is called without ?. here, so it must be set for this
                        // path.
                        type = UIHomeHeader.HeaderButtonType.Close;
                        param.OnHideCurrency();
                    }

                    else
                    {
                        param.OnResetHeaderToDefault?.Invoke();
                    }
                }

                homeHeader.SetBackButtonImage(type);

                homeMenu.SetPage(UIHomeMenu.Pages.Hide);

                // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                queueBackToHomeIndex = param.OnBackToHome();

                // แสดงปุ่ม Back
                param.OnShowBackButton?.Invoke();

                break;

            // Gallery registers its back action through OnBackToCollection and keeps the handle in
            // queueBackToCollectionIndex. The Category, Shop and Reward cases and OnDestroy later
            // remove that handle.
            case Pages.Gallery:

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);

                // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                queueBackToCollectionIndex = param.OnBackToCollection();

                // ปิด เอฟเฟก ต่อให้ ก่อน ใส่ transition
                param.OnDisableScrollFade?.Invoke();

                // Uses the same isRecvSceneSuggestStoryNew check as More, but the back icon stays
                // Back here.
                if (param.gameState != null)
                {
                    if (param.gameState.isRecvSceneSuggestStoryNew)
                    {
                        param.OnHideCurrency();
                    }

                    else
                    {
                        param.OnResetHeaderToDefault?.Invoke();
                    }
                }

                break;
            
            // Changes only the icon and the logo; no back action is registered or removed.
            case Pages.SuggestStory:

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);

                // แสดง Logo
                param.OnShowLogo?.Invoke();

                break;

            // Resets the view state and the icon, then calls the parameterless RemoveAction
            // overload instead of passing a stored handle. None of the queueBack fields change
            // here.
            case Pages.SuggestStoryNew:
            
                param.gameState.SetStoryViewState(GameState.StoryViewState.Normal);

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);

                // ลบ Action ระวัง ใส่ ของ back ใน page
                AndroidBackButton.RemoveAction();

                break;

            // ShowPage's Shop case removes the home, collection and shop handles and registers
            // none, then loads the shop through OnOpenShop.
            case Pages.Shop:

                param.gameState.SetStoryViewState(GameState.StoryViewState.Normal);

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);

                // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // ลบflag การกดเพื่อเข้าดูรูปจาก หน้าสะสม
                AndroidBackButton.RemoveAction(queueBackToCollectionIndex);

                // ลบflag การช็อปจาก หน้าnovel
                AndroidBackButton.RemoveAction(queueBackToShopIndex);

                // แสดง Logo
                param.OnShowLogo?.Invoke();

                // โหลดข้อมูล shop เเละ ตัวจัดการต่าง ๆ
                param.OnOpenShop?.Invoke();

                // ใส่ เอเฟก
                param.OnDisableScrollFade?.Invoke();

                // เปลี่ยน Header กลับเป็นค่า default
                param.OnResetHeaderToDefault?.Invoke();

                break;
            
            case Pages.ReferralGift:

                // เซ็ต ปุ่ม ที่ มุม ซ้าย บน as new back อ่ะ
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);
                
                // ลบflag การกดุ่มumบไอโพน ออกไป
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                queueBackToHomeIndex = param.OnBackToHome();

                // แสดงปุ่ม Back
                param.OnShowBackButton?.Invoke();

                param.OnDisableScrollFade?.Invoke();

                param.OnResetHeaderToDefault?.Invoke();

                break;
            
            // Sets the Contest view state; the Story cases in both show methods check
            // GameState.storyViewState for Contest to choose the contest back route. Contest also
            // shows the vote button and hides the bottom menu.
            case Pages.Contest:

                param.gameState.SetStoryViewState(GameState.StoryViewState.Contest);
              
                homeHeader.SetBackButtonImage(UIHomeHeader.HeaderButtonType.Back);

                // ใส่ เอเฟก
                param.OnDisableScrollFade?.Invoke();
                
                // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // แสดงหน้าสอบถามหากผู้ใช้กดปุ่มumบไอโพน
                queueBackToHomeIndex = param.OnBackToHome();
                
                // แสดงปุ่ม Back
                param.OnShowBackButton?.Invoke();

                homeMenu.SetActiveVoteButton(true);
                homeMenu.SetPage(UIHomeMenu.Pages.Hide);

                break;

            // Clears the home and collection handles and registers none. It then opens the reward
            // page through OnOpenReward and returns the view state to Normal.
            case Pages.Reward:
                // ลบflag การกดเพื่อเข้าด่านหนังสือจากหน้า More
                AndroidBackButton.RemoveAction(queueBackToHomeIndex);

                // ลบflag การกดเพื่อเข้าดูรูปจาก หน้าสะสม
                AndroidBackButton.RemoveAction(queueBackToCollectionIndex);

                // เปิดหน้า Reward
                param.OnOpenReward?.Invoke();

                //ตั้งค่า ให้ autoplay ปกติ
                param.gameState.SetStoryViewState(GameState.StoryViewState.Normal);

                break;

        }
    }

    /// <summary>
    /// Freezes the category list before a page change. It switches the ScrollRect to Clamped,
    /// zeroes its velocity and pulls any overscrolled position back into 0..1; for example, a
    /// vertical bounce at 1.08 becomes 1. After the end-of-frame wait it restores the saved
    /// movement type and sets header fade flags and alphas for the target page. Nothing happens,
    /// header included, when categoryContent is unassigned.
    /// </summary>
    private  IEnumerator StopCategoryScroll(Pages page, Action onComplete = null)
    {
        if (categoryContent)
        {
            var scroll = categoryContent.GetScroll();
            var originalMovementType = scroll.movementType;
            scroll.movementType = ScrollRect.MovementType.Clamped;
            scroll.StopMovement();
            scroll.normalizedPosition = new Vector2(Mathf.Clamp(value: scroll.horizontalNormalizedPosition, 0f, 1f),
                                                    Mathf.Clamp(value: scroll.verticalNormalizedPosition, 0f, 1f));
            // The original movement type returns only after this wait, so Clamped stays in force
            // for the rest of the frame in which the page changes.
            yield return new WaitForEndOfFrame();
            scroll.movementType = originalMovementType;

            switch (page)
            {
                case Pages.Category:
                case Pages.Story:
                    if (homeHeader)
                    {
                        homeHeader.SetEnableFadeCurrency(true);
                        homeHeader.SetIsEnableFadeIcon(true);
                        homeHeader.SetIsEnableFadeImage(true);
                        homeHeader.SetIsEnableFadeLogo(true);
                        // Read after the wait, so currentPage holds whatever the show method
                        // assigned in the meantime, not the page that was active when the
                        // coroutine began.
                        if (currentPage != page)
                        {
                            // Category or Story reached while currentPage differs shows only the
                            // icon at alpha 1, with logo, image and currency at 0.
                            homeHeader.SetHeaderAlpha(logoAlpha: 0f, imageAlpha: 0f, iconAlpha: 1f, currencyAlpha: 0f);
                        }
                        homeHeader.SetActiveStoryCategoryList(false);
                    }
                    break;
                case Pages.Mail:   
                case Pages.Shop:
                case Pages.Profile:
                    if (homeHeader)
                    {
                        // Mail, Shop and Profile show logo, image and currency fully and hide the
                        // icon. They do not change the fade-enable flags.
                        homeHeader.SetHeaderAlpha(logoAlpha: 1f, imageAlpha: 1f, iconAlpha: 0f, currencyAlpha: 1f);
                        homeHeader.SetActiveStoryCategoryList(false);
                    }
                    break;
                case Pages.Reward:
                    if (homeHeader)
                    {
                        homeHeader.SetEnableFadeCurrency(true);
                        homeHeader.SetIsEnableFadeIcon(true);
                        homeHeader.SetIsEnableFadeImage(true);
                        homeHeader.SetIsEnableFadeLogo(true);
                        homeHeader.SetActiveStoryCategoryList(false);
                        // Reward shows the logo and icon and hides the image and currency.
                        homeHeader.SetHeaderAlpha(logoAlpha: 1f, imageAlpha: 0f, iconAlpha: 1f, currencyAlpha: 0f);
                    }
                    break;
            }

            onComplete?.Invoke();
        }    
    }

    /// <summary>
    /// ปิดหน้า
    /// </summary>
    /// <param name="page"></param>
    public void HidePage(Pages page, Action onComplete = null)
    {
        // Only fades out the page's transition. It does not deactivate the page object or change
        // currentPage. If fadeTransition is null or too short for page, onComplete is never
        // called.
        if (fadeTransition != null && (int)page < fadeTransition.Length)
        {
            UIFadeTransitionHelper.FadeOut(fadeTransition[(int)page], () =>
            {
                onComplete?.Invoke();
            });
        }
    }

    public Pages GetCurrentPage()
    {
        return currentPage;
    }

    /// <summary>
    /// These Get methods return the serialized references as assigned in the Inspector, which may
    /// be null when a field is left unassigned. Callers use the returned components directly.
    /// </summary>
    public UICategoryContent GetCategoryContent()
    {
        return categoryContent;
    }

    public UIStoryContent GetStoryContent()
    {
        return storyContent;
    }

    public UISuggestStoryContent GetSuggestStoryContent()
    {
        return suggestStoryContent;
    }

    public UIHomeMenu GetHomeMenu()
    {
        return homeMenu;
    }

    public UIHomeHeader GetHomeHeader()
    {
        return homeHeader;
    }

    public ScrollRectSnap GetSlideShow()
    {
        return slideshow;
    }

    public UIShop GetShop()
    {
        return shop;
    }

    public UIRewardPage GetRewardPage()
    {
        return rewardPage;
    }

    public UIMailPage GetMailPage()
    {
        return mailPage;
    }

    public UIProfileContent GetProfile()
    {
        return profile;
    }

    /// <summary>
    /// ดึงหน้า more
    /// </summary>
    /// <returns></returns>
    public UIMore GetMore()
    {
        return more;
    }

    /// <summary>
    /// ดึงหน้า gallery
    /// </summary>
    /// <returns></returns>
    public UIGallery2 GetGallery()
    {
        return gallery;
    }

    /// <summary>
    /// ดึงหน้า InboxMore
    /// </summary>
    /// <returns></returns>
    public UIInboxMore GetInboxMore()
    {
        return inboxMore;
    }

    /// <summary>
    /// ดึงหน้า StoryMore
    /// </summary>
    /// <returns></returns>
    public UIMore GetStoryMore()
    {
        return storyMore;
    }

    public UIContestStory GetContestStoryPage()
    {
        return contestPage;
    }

    /// <summary>
    /// ดึงหน้า ReferralGift
    /// </summary>
    /// <returns></returns>
    public UIReferralGift GetReferralGift()
    {
        return referralGift;
    }

    /// <summary>
    /// ดึงหน้า ReferralShop
    /// </summary>
    /// <returns></returns>
    public UIReferralShop GetReferralShop()
    {
        return referralShop;
    }

    /// <summary>
    /// ป้ายเเบน เนอ ของ หน้า ช้อป
    /// </summary>
    /// <returns></returns>
    public UIPromotionBanner GetPromotionBanner()
    {
        return _promotionShopBanner;
    }

    /// <summary>
    /// ป้ายแบนเนอร์ ของ หน้า ประกวด
    /// </summary>
    /// <returns></returns>
    public UIVoteStoryContestBanner GetContestBanner()
    {
        return _contestBanner;
    }

    /// <summary>
    /// ดึงหน้า SuggestStoryNew
    /// </summary>
    /// <returns></returns>
    public UISuggestStoryNew GetSuggestStoryNew()
    {
        return _suggestStoryNew;
    }

    /// <summary>
    /// ดึงหน้า StoryEpisodeIndex
    /// </summary>
    /// <returns></returns>
    public UIStoryEpisodeIndex GetStoryEpisodeIndex()
    {
        return _storyEpisodeIndex;
    }

    public UIReaderPassProgress GetReaderPassProgress()
    {
        return _readerPass;
    }

    /// <summary>
    /// Removes the home and collection back actions this screen registered, so they do not stay
    /// registered after the screen is destroyed.
    /// </summary>
    protected void OnDestroy()
    {
        AndroidBackButton.RemoveAction(queueBackToHomeIndex);

        AndroidBackButton.RemoveAction(queueBackToCollectionIndex);
    }

    #endregion
}

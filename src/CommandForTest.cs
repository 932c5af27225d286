using System.Collections;
using System.Runtime.CompilerServices;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static UI-driving steps for novel and chat screens plus instance helpers for login, scene waits
/// and banners; failures throw so the running test stops.
/// </summary>
public class CommandForTest
{
    /// <summary>
    /// Static so the static novel and chat hooks can read it; every hook returns at once while this
    /// is false.
    /// </summary>
    public static bool enableStoryTest { get; private set; }

    public static IEnumerator OnNovelMessage()
    {
        if (!enableStoryTest) yield break;
        // Each novel and chat hook waits first so the screen can build its buttons before they are
        // looked up.
        yield return new WaitForSeconds(0.5f);
        var nextButton = GameObject.Find("NovelScreen/CURVED/ChatPanel/GameObject/Chat/Next");
        if (nextButton == null)
        {
            throw new System.ArgumentException("Next button isn't founded");
        }
        // Waits out the frame plus another half second so the Next button has its triggers set up
        // before they fire.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        // Only PointerDown entries are invoked, with a synthetic event on the current EventSystem;
        // an object with no EventTrigger throws here.
        var triggers = nextButton.GetComponent<EventTrigger>().triggers;
        foreach (var trigger in triggers)
        {
            if (trigger.eventID == EventTriggerType.PointerDown)
            {
                trigger.callback.Invoke(new PointerEventData(EventSystem.current));
            }
        }
    }

    public static IEnumerator OnNovelChoice()
    {
        if (!enableStoryTest) yield break;
        yield return new WaitForSeconds(0.5f);
        var choiceParent = GameObject.Find("NovelScreen/CURVED/ChatPanel/GameObject/Chat/Choice/ChatChoice/Rect/Content");
        if (choiceParent == null)
        {
            throw new System.ArgumentException("Choice Content isn't founded");
        }
        // Always takes the first choice; GetChild(0) throws rather than returning null when
        // Content has no children.
        var choiceTemplate = choiceParent.transform.GetChild(0);
        if (choiceTemplate == null)
        {
            throw new System.ArgumentException("Choice isn't founded");
        }
        choiceTemplate.GetComponent<Button>().onClick.Invoke();
    }

    public static IEnumerator OnNovelEnd()
    {
        if (!enableStoryTest) yield break;
        yield return new WaitForSeconds(0.5f);
        var endButton = GameObject.Find("NovelScreen/CURVED/ChatPanel/GameObject/Chat/Button/Exit");
        if (endButton == null)
        {
            throw new System.ArgumentException("Exit button isn't founded");
        }
        endButton.GetComponent<Button>().onClick.Invoke();
    }

    public static IEnumerator OnChatChoice()
    {
        if (!enableStoryTest) yield break;
        yield return new WaitForSeconds(0.5f);
        // The chat screen can be the "default" or "noBox" variant, so both paths are tried before
        // failing.
        var choiceParent = GameObject.Find("ChatScreen-default/Content/Footer/Root/ChatChoice/Rect/Content");
        if (!choiceParent)
        {
            choiceParent = GameObject.Find("ChatScreen-noBox/Content/Footer/Root/ChatChoice/Rect/Content");
            if (!choiceParent)
            {
                throw new System.ArgumentException("Choice Content isn't founded");
            }
        }
        var choiceTemplate = choiceParent.transform.GetChild(0);
        if (choiceTemplate == null)
        {
            throw new System.ArgumentException("Choice isn't founded");
        }
        choiceTemplate.GetComponent<Button>().onClick.Invoke();
    }

    public static IEnumerator OnChatEnd()
    {
        if (!enableStoryTest) yield break;
        // Waits a full second here, longer than the other hooks.
        yield return new WaitForSeconds(1);
        var endButton = GetEndTransform("default");
        if (!endButton)
        {
            endButton = GetEndTransform("noBox");
            if (!endButton)
            {
                throw new System.ArgumentException("Exit button isn't founded");
            }
        }

        endButton.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// Builds a path such as "ChatScreen-default/Content/Header/Top/Pages/End" from the variant
    /// suffix.
    /// </summary>
    internal static GameObject GetEndTransform(string screenType)
    {
        return GameObject.Find("ChatScreen-" +screenType + "/Content/Header/Top/Pages/End");
    }

    public static void OnImageOnExit()
    {
        if (!enableStoryTest) return;
        var endButton = GameObject.Find("ChatZoomImage(Clone)/Image");
        if (endButton == null)
        {
            throw new System.ArgumentException("Image button isn't founded");
        }
        endButton.GetComponent<Button>().onClick.Invoke();
    }

    public static void DisableStoryTest()
    {
        enableStoryTest = false;
    }

    /// <summary>
    /// Instance setter for the static flag, so it affects every instance and the static hooks.
    /// </summary>
    public void SetEnableStoryTest(bool value)
    {
        enableStoryTest = value;
    }

    /// <summary>
    /// Load a scene and then wait till it is loaded
    /// </summary>
    public IEnumerator LoadAndStartGame(float timeOut)
    {
        float timer = 0;
        SceneManager.LoadScene("Logo");
        while (!SceneManager.GetActiveScene().name.Equals("Logo"))
        {
            if (timer > timeOut)
            {
                throw new System.ArgumentException("LoadAndStartGame Timeout!");
            }
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Reuses the existing BannerCanvas by name and only swaps its text, so repeated calls never
    /// stack banners.
    /// </summary>
    public void SetupBanner(string testName)
    {
        // Define a background Canvas
        var bannerCanvas = GameObject.Find("BannerCanvas");
        if (bannerCanvas == null)
        {
            bannerCanvas = new GameObject("BannerCanvas", typeof(Canvas), typeof(CanvasScaler));
            bannerCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
            bannerCanvas.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            // A 1080x1920 reference with match 1 scales by height, so the banner keeps its size
            // across portrait aspect ratios.
            bannerCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            bannerCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            // Sorting order 200 keeps the banner above game canvases with lower orders.
            bannerCanvas.GetComponent<Canvas>().sortingOrder = 200;

            // Background Image
            var ImageBG = new GameObject("bannerBG", typeof(Image));
            ImageBG.transform.SetParent(bannerCanvas.transform);
            ImageBG.transform.localPosition = Vector2.zero;
            var ImageBG_Rect = ImageBG.GetComponent<RectTransform>();
            // Top-centre anchor and pivot put the 700x70 strip flush with the top edge.
            ImageBG_Rect.anchorMin = new Vector2(0.5f, 1.0f);
            ImageBG_Rect.anchorMax = new Vector2(0.5f, 1.0f);
            ImageBG_Rect.sizeDelta = new Vector2(700, 70);
            ImageBG_Rect.pivot = new Vector2(0.5f, 1.0f);
            ImageBG.GetComponent<Image>().color = new Color(0.05f, 0.05f, 0.05f, 0.3f);

            // Content
            var bannerContent = new GameObject("bannerContent", typeof(Text));
            bannerContent.transform.SetParent(ImageBG.transform);

            var bannerText = bannerContent.GetComponent<Text>();
            bannerText.font = Font.CreateDynamicFontFromOSFont("Arial", 14);
            bannerText.fontStyle = FontStyle.Bold;
            bannerText.fontSize = 30;
            bannerText.text = testName;
            bannerText.alignment = TextAnchor.MiddleCenter;
            // Overflow lets long test names spill past the 60-wide text rect instead of wrapping.
            bannerText.horizontalOverflow = HorizontalWrapMode.Overflow;
            var newPos = new Vector2(0, -30);
            bannerContent.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            bannerContent.GetComponent<RectTransform>().localPosition = newPos;
        }
        else
        {
            // Relies on the child names created above; a BannerCanvas built elsewhere without them
            // throws here.
            var bannerTextTransform = bannerCanvas.transform.Find("bannerBG/bannerContent");
            var bannerText = bannerTextTransform.GetComponent<Text>();
            bannerText.text = testName;
        }

        // Applied on both paths so the banner survives scene loads during the test.
        Object.DontDestroyOnLoad(bannerCanvas);
    }

    public IEnumerator WaitForScene(string scene_name, float timeOut)
    {
        float timer = 0;
        while (!SceneManager.GetActiveScene().name.Equals(scene_name))
        {
            if (timer > timeOut)
            {
                throw new System.ArgumentException("WaitForScene Timeout!");
            }
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// With nextIfNotFound the wait ends silently on timeout and callers must check the object
    /// themselves.
    /// </summary>
    public IEnumerator WaitForUIActive(string ui_name, float timeOut, bool nextIfNotFound = false)
    {
        float timer = 0;
        // GameObject.Find returns only active objects, so the activeInHierarchy check only adds to
        // what Find already guarantees.
        var uiActive = GameObject.Find(ui_name);
        while (uiActive == null || !uiActive.activeInHierarchy)
        {
            if (timer > timeOut)
            {
                if (nextIfNotFound)
                {
                    break;
                }
                else
                {
                    throw new System.ArgumentException("WaitForUIActive Timeout! -> " + ui_name);
                }
            }
            timer += Time.deltaTime;
            uiActive = GameObject.Find(ui_name);
            yield return null;
        }
    }

    public T GetUI<T>(string ui_name)
    {
        var ui_go = GameObject.Find(ui_name);
        // Unity's bool operator also treats destroyed objects as missing; default(T) is null for
        // component types.
        if (ui_go && ui_go.TryGetComponent<T>(out var component))
        {
            return component;
        }
        return default(T);
    }

    public IEnumerator ClickButton(string ui_path, float waitTime = 1, float timeOut = 10)
    {
        // Wait for anim
        float timer = 0;
        // Fixed delay before the lookup lets open animations finish; a timeOut of 0 or less skips
        // the active wait.
        while (timer < waitTime)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        if (timeOut > 0)
        {
            yield return WaitForUIActive(ui_path, timeOut);
        }
        var button = GameObject.Find(ui_path);
        if (button == null)
        {
            throw new System.ArgumentException("Click Button : Target button '" + ui_path + "' not found!");
        }
        else if (!button.activeInHierarchy)
        {
            throw new System.ArgumentException("Try to click invisible button -> " + ui_path);
        }
        else
        {
            if (button.TryGetComponent<Button>(out var btn))
            {
                btn.onClick.Invoke();
            }
            else if (button.TryGetComponent<ToggleEx>(out var tglBtn))
            {
                tglBtn.onClick.Invoke();
            }
            else
            {
                throw new System.Exception("not found either Button or ToggleEx component in object at path " + ui_path);
            }
        }
        yield return null;
    }

    public IEnumerator InitLogin()
    {
        yield return LoadAndStartGame(20);

        // Must run before the Login wait: it waits for Login itself, then dismisses the policy
        // dialog that would block the login buttons.
        yield return ClosePolicyDialog();
        // 5000 seconds, effectively no timeout, since the policy step already reached Login.
        yield return WaitForScene("Login", 5000);
        yield return ClickButton("LoginScreen/Content/RootContent/LoginSelection/Content/OtherWayLoginButton");
        yield return ClickButton("LoginScreen/Content/RootContent/OtherWayLogin/Content/CreateGuestLoginButton");
        yield return WaitForUIActive("LoginScreen/Content/RootContent/CreateGuestID", 3);
        yield return ClickButton("LoginScreen/Content/RootContent/CreateGuestID/Content/ButtonContainer/StartGame");
    }

    public IEnumerator SkipOldOnBoarding()
    {
        yield return WaitForScene("Novel", 5000);
        // Four choices of 1 then end and exit drive the onboarding novel over the network instead
        // of through the UI.
        NetworkHelper.SendNovelChoice(1);
        NetworkHelper.SendNovelChoice(1);
        NetworkHelper.SendNovelChoice(1);
        NetworkHelper.SendNovelChoice(1);
        NetworkHelper.SendEndRoom();
        // One-second gap between end and exit room messages.
        yield return new WaitForSeconds(1f);
        NetworkHelper.SendExitRoom();
        
        var suggestStoryContentPath = "HomeScreen/Content/RootContent/SuggestStoryContent";
        yield return WaitForSceneHome();
        yield return WaitForUIActive("HomeScreen", 3);
        // The Skip button is only clicked after the suggest page has faded in, and the step ends
        // only once it has faded out.
        yield return WaitForPageFadeInComplete(suggestStoryContentPath);
        yield return ClickButton(suggestStoryContentPath + "/Content/Content/Buttons/Skip");
        yield return WaitForPageFadeOutComplete(suggestStoryContentPath);
    }

    public IEnumerator WaitForSelectStory(int storyId)
    {
        yield return WaitForSceneHome();
        yield return WaitForUIActive("HomeScreen", 3);
        var cagetoryParent = GameObject.Find("HomeScreen/Content/RootContent/CagetoryContent/Content/CagetoryParent");
        if (cagetoryParent == null)
        {
            throw new System.ArgumentException("Cagetory parent isn't founded");
        }
        Transform cagetory = null;
        for (var i = 0; i < cagetoryParent.transform.childCount; i++)
        {
            var categoryScript = cagetoryParent.transform.GetChild(i).GetComponent<UICategory>();
            // Only the category whose title equals this literal is searched; without it the method
            // ends without selecting anything.
            if (categoryScript != null && categoryScript.GetTitle().Equals("ทดสอบ"))
            {
                cagetory = cagetoryParent.transform.GetChild(i);
                break;
            }
        }
        if (cagetory == null)
        {
            // Missing category or story is not an error: the coroutine just ends with nothing
            // clicked.
            yield break;
        }

        var storyParent = cagetory.Find("Stories");

        Transform story = null;
        for (var i = 0; i < storyParent.childCount; i++)
        {
            var storyContent = storyParent.GetChild(i).GetComponent<UIStory>();
            // Assumes every child carries UIStory; one without it throws here.
            if (storyContent.GetStoryId() == storyId)
            {
                story = storyParent.GetChild(i);
                break;
            }
        }

        if (story != null)
        {
            var storyButton = story.Find("Button");

            if (storyButton == null)
            {
                throw new System.ArgumentException("Story button isn't founded");
            }
            storyButton.GetComponent<Button>().onClick.Invoke();
        }
        else
        {
            // A story not shown in the category row is looked for in the full list behind See All.
            var seeAllButton = cagetory.Find("TitleProgress/SeeAll");

            if (seeAllButton == null)
            {
                throw new System.ArgumentException("See all button isn't founded");
            }
            seeAllButton.GetComponent<Button>().onClick.Invoke();
            yield return WaitForPageFadeInComplete("HomeScreen/Content/RootContent/More");

            var moreParent = GameObject.Find("HomeScreen/Content/RootContent/More/Content/Content/CategoryTemplate/Container");
            if (moreParent == null)
            {
                throw new System.ArgumentException("More category content isn't founded");
            }

            for (var i = 0; i < moreParent.transform.childCount; i++)
            {
                var storyContent = moreParent.transform.GetChild(i).GetComponent<UIStory>();
                if (storyContent.GetStoryId() == storyId)
                {
                    story = moreParent.transform.GetChild(i);
                    break;
                }
            }

            if (story == null)
            {
                yield break;
            }

            var storyButton = story.Find("Button");

            if (storyButton == null)
            {
                throw new System.ArgumentException("Story button isn't founded");
            }
            storyButton.GetComponent<Button>().onClick.Invoke();
        }

        yield return WaitForPageFadeInComplete("HomeScreen/Content/RootContent/StoryContent");
    }

    public IEnumerator WaitForCreateName()
    {
        yield return WaitForUIActive("CreateName", 3);
        var inputField = GameObject.Find("CreateName/Dialog/Container/Content/ContentContainer/InputField");
        if (inputField == null)
        {
            throw new System.ArgumentException("Input field isn't founded");
        }
        // Sets text directly, so no input events fire; the second of waiting lets the dialog pick
        // up the value.
        inputField.GetComponent<InputField>().text = "Tester";
        yield return new WaitForSeconds(1);
        yield return ClickButton("CreateName/Dialog/Container/ButtonZone/ButtonContainer/ButtonDynamicTextTemplate");
    }

    public IEnumerator WaitForPageFadeInComplete(string ui_path)
    {
        var page  = GameObject.Find(ui_path);
        if (page == null)
        {
            throw new System.ArgumentException("Page '" + ui_path + "' not found!");
        }

        var fadeTransition = page.GetComponent<UIFadeTransition>();
        // Fade in and out share one check: both wait only for IsFadeComplete, whichever direction
        // is running.
        yield return new WaitUntil(() => fadeTransition.IsFadeComplete());
    }

    public IEnumerator WaitForPageFadeOutComplete(string ui_path)
    {
        var page  = GameObject.Find(ui_path);
        if (page == null)
        {
            throw new System.ArgumentException("Page '" + ui_path + "' not found!");
        }

        var fadeTransition = page.GetComponent<UIFadeTransition>();
        yield return new WaitUntil(() => fadeTransition.IsFadeComplete());
    }

    public IEnumerator WaitForNews(float timeOut)
    {
        float timer = 0;
        var news = GameObject.Find("UINotice");
        // Notice is optional: after timeOut the method carries on without clicking.
        while (news == null || !news.activeInHierarchy)
        {
            if (timer > timeOut)
            {
                break;
            }
            timer += Time.deltaTime;
            news = GameObject.Find("UINotice");
            yield return null;
        }
        if (news != null)
        {
            // The notice appears in two layouts; button1 exists only in the confirm-and-delete
            // one.
            if (GameObject.Find("UINotice/0/button1"))
            {
                // confirm and delete btn
                yield return ClickButton("UINotice/0/button1");
            }
            else
            {
                // can confirm delete btn
                var buttonPath = "UINotice/Root/Window/window/button0";
                yield return ClickButton(buttonPath);
            }
        }
        else
        {
            yield return null;
        }
           
    }

    public IEnumerator WaitForSceneHome()
    {
        yield return WaitForScene("Home", 5000);
    }

    public IEnumerator WaitInputField(string ui_path, string text)
    {
        var input = GameObject.Find(ui_path);
        if (input == null)
        {
            throw new System.ArgumentException("Input field isn't founded");
        }
        input.GetComponent<InputField>().text = text;
        
        yield return new WaitForSeconds(1);
    }

    public IEnumerator ClosePolicyDialog()
    {
        yield return WaitForScene("Login", 20);
        yield return new WaitForSeconds(2);
        yield return ClickButton("PolicyDialog/Dialog/Container/ButtonZone/ButtonContainer/ButtonDynamicTextTemplate");
        yield return new WaitForSeconds(1);
    }

    public IEnumerator EnterNewRecommendStory()
    {
        // The tutorial flag is set before login so it is in place when the game starts.
        yield return UseDiableTutorialABTest(true);
        yield return InitLogin();
        yield return WaitForSceneHome();
    }

    public IEnumerator UseDiableTutorialABTest(bool use)
    {
        // Creates a new ABTestController each call; earlier ones are not removed.
        var go = new GameObject("ABTestController");
        var tester = go.AddComponent<ABTestController>();
        if (use)
        {
            tester.SetParamValue(ABTestController.DISABLE_TUTORIAL, new ABTestController.ABTestData
            {
                param_name = ABTestController.DISABLE_TUTORIAL,
                param_boolean = true
            });
        }
        else
        {
            tester.SetParamValue(ABTestController.DISABLE_TUTORIAL, new ABTestController.ABTestData
            {
                param_name = ABTestController.DISABLE_TUTORIAL,
                param_boolean = false
            });
        }
        // Yields one fixed step so the new controller can initialise before login continues.
        yield return new WaitForFixedUpdate();
    }

    public IEnumerator SkipIntroV2()
    {
        yield return EnterNewRecommendStory();
        // 30000 seconds, effectively waiting with no limit for the recommend screen.
        yield return WaitForUIActive("StoryRecommend(Clone)", 30000);
        NetworkHelper.SendEndSuggestStoryNew();
    }

    public IEnumerator ChangeServerChanel(int serverId)
    {
        yield return null;
    }
    
    /// <summary>
    /// Marks the home, chat and novel tutorials as already seen in PlayerPrefs.
    /// </summary>
    public void SkipTutorial()
    {
        PlayerPrefs.SetInt(Const.HOME_TUTORIAL_KEY, 1);
        PlayerPrefs.SetInt(Const.CHAT_TUTORIAL_KEY, 1);
        PlayerPrefs.SetInt(Const.VN_TUTORIAL_KEY, 1);
    }
}

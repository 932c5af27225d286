/*
 * Runs a horizontal banner carousel. Setup builds one slide and one dot per news entry and wires
 * the arrow buttons, then Update drives it each frame. On pointer release the content snaps to the
 * nearest slide, and arrow buttons and an optional timer move it one slide width. Each move is a
 * coroutine that lerps the content x, then tests a center marker against every slide to pick the
 * selected index, which updates the dots and raises onChange. Loop mode moves slides from one end
 * to the other; otherwise the content is clamped and the edge buttons are hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SwipeMenu : MonoBehaviour
{
    [Header("Set Button")] [SerializeField]
    private Button buttonLeft;

    [SerializeField] private Button buttonRight;
    [Header("Set Content ScrollView")] [SerializeField]
    private Transform objContent;

    [SerializeField] private ScrollRect scrollRect;

    [Header("GameObject Settings")] [SerializeField]
    private float gameObjWidth;

    [Header("Time Settings")] [SerializeField]
    private bool isAuto;

    [SerializeField] private bool isInvertDir;

    [Header("Loop Settings (Start Only)")] [SerializeField]
    private bool isLoop;

    [Header("Template")]
    [SerializeField] private GameObject imageTemplate;
    [SerializeField] private GameObject dotTemplate;
    [SerializeField] private Transform dotContent;

    /// <summary>
    /// Seconds of idle time between automatic advances while isAuto is on.
    /// </summary>
    [SerializeField] private float nextTimeChange = 1f;
    private float buttonInputPos;

    private Vector3 endgameObjPos;
    /// <summary>
    /// Snap and auto moves add this much to their 0..1 progress each second, so they take about 0.2
    /// seconds; the button move instead divides elapsed time by lerpSpeedButton, which reaches the
    /// target after 0.2 seconds too.
    /// </summary>
    private float lerpSpeed = 5.0f;
    private float lerpSpeedAuto = 5.0f;
    private float lerpSpeedButton = 0.2f;
    private Vector3 startgameObjPos;
    private bool isClick;
    /// <summary>
    /// True during the 0.4 second window after an arrow press; it blocks pointer handling, auto
    /// advance and a second arrow press.
    /// </summary>
    private bool isButton;

    private List<GameObject> gameObjs;
    private List<UIDot> dots = new List<UIDot>();

    private float timeSwipe;

    private float nextTimeSwipe;
    private float nextTimeContent;

    private Vector2 limitStartPos;
    private Vector2 limitEndPos;

    private float setLimitEnd;

    private float inputDown;
    private float inputUp;

    private bool init;
    private bool isSpriteOne;


    [SerializeField] private RectTransform center;
    /// <summary>
    /// Unlike gameObjs, this list is never reordered, so its indexes stay matched to the news
    /// entries and to dots even when loop mode reshuffles children.
    /// </summary>
    private List<RectTransform> images;
    private Vector3 startPos;
    private int selectedIndex;

    private bool setup;
    private event Action<int> onChange;
    private Coroutine coroutine;

    public void SubscribeOnChange(Action<int> callback)
    {
        onChange += callback;
    }

    public void UnsubscribeOnChange(Action<int> callback)
    {
        onChange -= callback;
    }

    /// <summary>
    /// Runs only once; later calls return at once because of the setup flag.
    /// </summary>
    public void Setup(ResourceLoader resourceLoader, NewsData[] newsData)
    {
        if (setup) return;
        setup = true;
        gameObjs = new List<GameObject>();
        images = new List<RectTransform>();
        var newsList = newsData.ToList();
        var loadSprites = new List<Action<Action<Sprite>>>();
        // Reports each newly selected banner's image name; it is registered before the slides are
        // built, so the first slide is reported during Setup.
        SubscribeOnChange(indx =>
        {
            GameFirebase.SwipeToBanner(newsList[indx].Image);
        });
        for (int i = 0; i < newsList.Count; i++)
        {
            // A per-iteration copy, so each loader closure reads its own entry rather than the
            // final loop value.
            var indx = i;
            loadSprites.Add(callback =>
            {
                // A null image name is passed on as an empty string. The loader is only stored
                // here and handed to the slide.
                resourceLoader.LoadBanner(newsList[indx].Image ?? "", callback);
            });
        }

        if (objContent != null)
        {
            for (int i = 0; i < loadSprites.Count; i++)
            {
                var index = i;
                GameObject obj = Instantiate(imageTemplate, objContent);
                // Slides are laid out left to right one width apart; with gameObjWidth 100 they
                // sit at x 0, 100, 200.
                obj.transform.localPosition =
                    (i == 0)
                        ? Vector2.zero
                        : new Vector2(gameObjs[i - 1].transform.localPosition.x + gameObjWidth, 0f);
                var slideImage = obj.GetComponent<UISlideShowImage>();
                if (slideImage != null)
                {
                    slideImage.Setup(loadSprites[i], newsList[index].Action);
                }

                GameObject dotObj = Instantiate(dotTemplate, dotContent);

                gameObjs.Add(obj);
                images.Add(obj.GetComponent<RectTransform>());
                dots.Add(dotObj.GetComponent<UIDot>());
                
                // Marks the first slide as selected and announces it before any scrolling happens.
                if (i == 0)
                {
                    selectedIndex = i;
                    onChange?.Invoke(selectedIndex);
                }
            }
            UpdateDot(0);
            // The content's x after building is the origin that snap targets and RectOverlap are
            // measured from.
            startPos.x = objContent.localPosition.x;
        }


        // Zero or one slide: nothing can scroll, so the scroll view is turned off and the arrows
        // are hidden.
        if (gameObjs.Count - 1 <= 0)
        {
            isSpriteOne = true;
            scrollRect.enabled = false;
        }

        if (isSpriteOne == false)
        {
            if (buttonLeft != null) buttonLeft.onClick.AddListener((() => { StartCoroutine(ButtonLeft()); ; }));
            if (buttonRight != null) buttonRight.onClick.AddListener((() => { StartCoroutine(ButtonRight()); }));
        }
        else
        {
            if (buttonLeft != null) buttonLeft.gameObject.SetActive(false);
            if (buttonRight != null) buttonRight.gameObject.SetActive(false);
        }

        // With gameObjWidth 100 and three slides, the auto step is 100, the start limit is the
        // first slide's position (0, 0) and the end limit x is -200.
        nextTimeContent = gameObjWidth;
        limitStartPos = new Vector2(gameObjs[0].transform.localPosition.x, gameObjs[0].transform.localPosition.y);
        setLimitEnd = GetLimitEnd(gameObjWidth);
        limitEndPos = new Vector2(setLimitEnd, 0);

        if (isLoop == false) CheckContentPos();

        init = true;
    }

    private void Update()
    {
        if (!init)
            return;

        // Mirrors the content offset, so in slide coordinates the marker stays over the visible
        // spot; CheckOverlap compares it with the slides.
        center.localPosition = -objContent.localPosition;

        if (objContent != null)
        {
            // A press stops any running snap or arrow coroutine so it doesn't fight the drag; the
            // drag itself is not moved here.
            if (Pointer.current.press.wasPressedThisFrame && !isButton)
            {
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }

                
                // The press position recorded is the fixed origin, not the pointer, so the release
                // snap rounds to a slide boundary measured from that origin.
                inputDown = startPos.x;
                isClick = true;
            }

            if (Pointer.current.press.wasReleasedThisFrame && !isButton)
            {
                inputUp = objContent.localPosition.x;
                InputUpEffect(inputDown, inputUp);
                isClick = false;
            }
        }

        // Auto advance counts only while nothing is pressed, no arrow move is running and there is
        // more than one slide; otherwise the timer restarts from zero.
        if (isAuto == true && isClick == false && isButton == false && isSpriteOne == false)
        {
            timeSwipe += Time.deltaTime;
            if (timeSwipe > nextTimeChange)
            {
                ChangeGameObjs();
                timeSwipe = 0f;
            }
        }
        else
        {
            timeSwipe = 0f;
        }

        if (isLoop == true)
        {
            ScrollViewLoop();
        }
    }

    /// <summary>
    /// Keeps an endless strip by moving the first slide behind the last once it scrolls off the
    /// left of the view, and the last slide in front of the first once it passes one width to the
    /// right. It indexes gameObjs by objContent.childCount, so the content must hold only the
    /// slides.
    /// </summary>
    private void ScrollViewLoop()
    {
        if (objContent == null) return;

        if (gameObjs[0].transform.localPosition.x <
            -objContent.transform.localPosition.x) //Adjust this for start image position/Content position
        {
            endgameObjPos = gameObjs[objContent.childCount - 1]
                .transform.localPosition; //Last gameobject in objContent/gameObjs
            endgameObjPos.x = gameObjs[objContent.childCount - 1].transform.localPosition.x + gameObjWidth;
            gameObjs[0].transform.localPosition =
                endgameObjPos; //First gameobject replace for last gameobject to replace
            // The sibling order is changed to match, and gameObjs is rebuilt from it so
            // gameObjs[0] is again the leftmost slide.
            gameObjs[0].transform.SetSiblingIndex(objContent.childCount);
            gameObjs.Clear();
            for (int i = 0; i < objContent.childCount; i++)
            {
                gameObjs.Add(objContent.GetChild(i).gameObject);
            }
        }

        if (gameObjs[objContent.childCount - 1].transform.localPosition.x >
            -objContent.transform.localPosition.x + (gameObjWidth * 2f - gameObjWidth))
        {
            startgameObjPos = gameObjs[0].transform.localPosition;
            startgameObjPos.x = gameObjs[0].transform.localPosition.x - gameObjWidth;
            gameObjs[objContent.childCount - 1].transform.localPosition =
                startgameObjPos;
            gameObjs[objContent.childCount - 1].transform.SetSiblingIndex(0);
            gameObjs.Clear();
            for (int i = 0; i < objContent.childCount; i++)
            {
                gameObjs.Add(objContent.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Rounds the released position to the nearest slide step from the origin. With width 100,
    /// origin 0 and release at -260, the distance 260 gives (int)(2.6 + 0.5) = 3, so the content
    /// moves to 0 + (-100 * 3) = -300. Under half a width from the origin it goes back to the
    /// origin.
    /// </summary>
    private void InputUpEffect(float inputDown, float inputUp)
    {
        if (objContent == null) return;

        float xContent = (int)(Mathf.Abs(inputDown - inputUp) / gameObjWidth + 0.5f);

        if (inputDown - inputUp > 0)
        {
            if (Mathf.Abs(inputDown - inputUp) < gameObjWidth / 2)
                coroutine = StartCoroutine(ScrollSmoothNoHalf(inputUp, inputDown));
            else
                coroutine = StartCoroutine(ScrollSmoothHalf(inputUp, inputDown, xContent, -gameObjWidth));
        }
        else
        {
            if (Mathf.Abs(inputDown - inputUp) < gameObjWidth / 2)
                coroutine = StartCoroutine(ScrollSmoothNoHalf(inputUp, inputDown));
            else
                coroutine = StartCoroutine(ScrollSmoothHalf(inputUp, inputDown, xContent, gameObjWidth));
        }
    }

    /// <summary>
    /// Used when not looping: a content offset past either end is set back to that limit and the
    /// arrow on that side is hidden. Values are rounded first so small float drift still counts as
    /// being at the edge.
    /// </summary>
    private void CheckContentPos()
    {
        if (objContent == null) return;

        if (
            Mathf.Round(objContent.GetComponent<RectTransform>().offsetMin.x) >=
            limitStartPos.x) //Limit scroll right
        {
            objContent.GetComponent<RectTransform>().offsetMin = limitStartPos;
            objContent.GetComponent<RectTransform>().offsetMax = limitStartPos;
            if (buttonLeft != null) buttonLeft.gameObject.SetActive(false);
        }
        else if (
                 Mathf.Round(objContent.GetComponent<RectTransform>().offsetMin.x) <=
                 setLimitEnd) //Limit scroll left
        {
            objContent.GetComponent<RectTransform>().offsetMin = limitEndPos;
            objContent.GetComponent<RectTransform>().offsetMax = limitEndPos;
            if (buttonRight != null) buttonRight.gameObject.SetActive(false);
        }
        else
        {
            if (buttonLeft != null) buttonLeft.gameObject.SetActive(true);
            if (buttonRight != null) buttonRight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The leftmost content offset that still shows the last slide, e.g. width 100 and four slides
    /// give -300.
    /// </summary>
    private float GetLimitEnd(float nextContent)
    {
        return -(nextContent * (gameObjs.Count - 1));
    }

    /// <summary>
    /// Aims one auto step from the current x: to the right when isInvertDir is set, otherwise to
    /// the left.
    /// </summary>
    private void ChangeGameObjs()
    {
        if (objContent == null) return;

        nextTimeSwipe = objContent.localPosition.x;
        if (isInvertDir == true) nextTimeSwipe += nextTimeContent;
        else nextTimeSwipe -= nextTimeContent;

        // This coroutine is not stored in coroutine, so a press does not stop it; it ends itself
        // once isClick becomes true.
        StartCoroutine(ScrollSmoothAuto(nextTimeSwipe));
    }

    /// <summary>
    /// Moves the content one width to the right to show the previous slide, then keeps this button
    /// disabled for 0.4 seconds so quick repeat presses are ignored.
    /// </summary>
    private IEnumerator ButtonLeft()
    {
        if (!objContent) yield return null;
        if (coroutine == null) yield return null;
        StopCoroutine(coroutine);
        if (isButton == false)
        {
            isButton = true;
            buttonLeft.enabled = false;

            buttonInputPos = objContent.localPosition.x;
            buttonInputPos += gameObjWidth;
            coroutine = StartCoroutine(ScrollSmoothButton(buttonInputPos));

            yield return new WaitForSeconds(0.4f);

            isButton = false;
            isClick = false;
            buttonLeft.enabled = true;
        }
    }

    private IEnumerator ButtonRight()
    {
        if (!objContent) yield return null;
        if (coroutine == null) yield return null;
        StopCoroutine(coroutine);
        if (isButton == false)
        {
            isButton = true;
            buttonRight.enabled = false;
            buttonInputPos = objContent.localPosition.x;
            buttonInputPos -= gameObjWidth;
            coroutine = StartCoroutine(ScrollSmoothButton(buttonInputPos));

            yield return new WaitForSeconds(0.4f);
            isButton = false;
            isClick = false;
            buttonRight.enabled = true;
        }
    }

    /// <summary>
    /// The gameObjWidth parameter here is a signed step, so the target is the origin plus dis whole
    /// slides in the drag direction.
    /// </summary>
    private IEnumerator ScrollSmoothHalf(float inputUp, float inputDown, float dis, float gameObjWidth)
    {
        float time = 0f;
        while (time < 1f)
        {
            time += lerpSpeed * Time.deltaTime;
            objContent.localPosition = new Vector3(Mathf.Lerp(inputUp, inputDown + gameObjWidth * dis, time),
                                                   objContent.localPosition.y, objContent.localPosition.z);

            if (isLoop == false) CheckContentPos();
            yield return null;
        }

        CheckOverlap();
    }

    private IEnumerator ScrollSmoothNoHalf(float inputUp, float inputDown)
    {
        float time = 0f;
        while (time < 1f)
        {
            time += lerpSpeed * Time.deltaTime;
            objContent.localPosition = new Vector3(Mathf.Lerp(inputUp, inputDown, time), objContent.localPosition.y,
                                                   objContent.localPosition.z);

            if (isLoop == false) CheckContentPos();
            yield return null;
        }

        CheckOverlap();
    }

    /// <summary>
    /// Lerping from the content's current x each frame gives an easing that slows near the target;
    /// a new press ends the loop early.
    /// </summary>
    private IEnumerator ScrollSmoothAuto(float nextTimeContent)
    {
        float time = 0f;
        while (time < 1f && isClick == false)
        {
            time += lerpSpeedAuto * Time.deltaTime;
            objContent.localPosition = new Vector3(Mathf.Lerp(objContent.localPosition.x, nextTimeContent, time),
                                                   objContent.localPosition.y, objContent.localPosition.z);

            if (isLoop == false) CheckContentPos();
            yield return null;
        }

        CheckOverlap();
    }

    /// <summary>
    /// Runs for 0.6 seconds, but t reaches 1 after 0.2 seconds and Lerp clamps it, so the content
    /// sits on the target for the remaining time while selection is checked every frame.
    /// </summary>
    private IEnumerator ScrollSmoothButton(float buttonPosX)
    {
        float time = 0f;
        while (time < 0.6f)
        {
            time += Time.deltaTime;
            var t = time / lerpSpeedButton;
            objContent.localPosition = new Vector3(Mathf.Lerp(objContent.localPosition.x, buttonPosX, t),
                                                   objContent.localPosition.y, objContent.localPosition.z);
            if (isLoop == false) CheckContentPos();
            CheckOverlap();
            yield return null;
        }
    }

    /// <summary>
    /// The marker's x is shifted by the origin so both rects are compared in slide coordinates.
    /// </summary>
    private bool RectOverlap(RectTransform rectTrans1, RectTransform rectTrans2)
    {
        Rect rect1 =
            new Rect(rectTrans1.localPosition.x + startPos.x, rectTrans1.localPosition.y, rectTrans1.rect.width,
                     rectTrans1.rect.height);
        Rect rect2 =
            new Rect(rectTrans2.localPosition.x, rectTrans2.localPosition.y, rectTrans2.rect.width,
                     rectTrans2.rect.height);
        return rect1.Overlaps(rect2);
    }

    /// <summary>
    /// Selects each slide whose rect overlaps the center marker. If several overlap, the last one
    /// in images ends up selected, and dots and onChange follow each change.
    /// </summary>
    private void CheckOverlap()
    {
        for (int i = 0; i < images.Count; i++)
        {
            if (RectOverlap(center, images[i])  && selectedIndex != i)
            {
                selectedIndex = i;
                UpdateDot(selectedIndex);
                onChange?.Invoke(i);
            }
        }
    }

    /// <summary>
    /// Exactly one dot is shown as selected; an index outside the range leaves none selected.
    /// </summary>
    private void UpdateDot(int index)
    {
        for (var i = 0; i < dots.Count; i++)
        {
            dots[i].SetSelected(i == index);
        }
    }
    

}

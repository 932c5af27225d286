/*
 * Shows a toast-style notice with an icon and message. Setup fills in the content, sizes the
 * background to fit and hides the notice at alpha 0. It also sets `init`, and DoFadeIn waits on
 * that flag. FadeIn slides the notice up from below while fading it in, then turns on per-frame
 * easing in Update toward `_targetMove`, which TranslatePos shifts by adding offsets. FadeOut
 * turns that easing off, slides the notice upward while fading it out, then destroys the
 * GameObject.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackRelation : MonoBehaviour
{
    // Config
    readonly float IMAGE_SIZE = 130;
    readonly float BG_HEIGHT = 100;
    readonly float TEXT_SIZE = 60f;
    readonly float SPACE_SIZE = 30f;
    readonly float MESSAGE_WIDTH_OFFSET = 35f;
    readonly float FADE_IN_TIME = 0.25f;
    readonly float FADE_OUT_TIME = 0.25f;
    readonly float FADE_DISTANCE = 125;

    [SerializeField] RectTransform _rect;
    [SerializeField] Image _iconImg;
    [SerializeField] TMP_Text _message;

    [SerializeField] Image _bg;
    [SerializeField] CanvasGroup _canvasGroup;
    /// <summary>
    /// Anchored y that Update eases toward once `_enableMove` is set; it starts at 0 and only
    /// changes through TranslatePos adding offsets.
    /// </summary>
    float _targetMove;
    float _startMove;

    Action _onMoveSuccess;
    bool _enableMove;
    bool init;
    


    public RectTransform GetRect()
    {
        return _rect;
    }


    /// <summary>
    /// `image` is a loader that is handed a sprite callback. `init` becomes true whenever that
    /// callback runs, even with a null sprite, so the loader must call back before FadeIn can get
    /// past its wait.
    /// </summary>
    public void Setup(Action<Action<Sprite>> image, string message)
    {

        if(_iconImg != null && image != null)
        {
            image(spr => {
                if(spr != null)
                {
                    _iconImg.sprite = spr;
                }

                init = true;
                });
        }
        else
        {
            init = true;
        }
        if(_message != null)
        {
            _message.text = message;
        }
        

        // The sizing runs before alpha is set to 0, so the notice is laid out but stays invisible
        // until FadeIn.
        UpdateDisplay();

        SetAlpha(0);
    }

    void Update()
    {
        if(!_enableMove)
            return;
        
        if(_rect)
        {
            // Each frame covers a quarter of the remaining distance, tied to frame rate rather
            // than time. For example, from 0 toward 100 it goes 25, 43.75, 57.8 and so on.
            SetPosition(Mathf.Lerp(_rect.anchoredPosition.y, _targetMove, 0.25f));
        }
    }

    public void UpdateDisplay()
    {
        float image = IMAGE_SIZE;
        float bg = BG_HEIGHT;
        // `preferredWidth` is read here, before fontSize is set below, so it reflects the size the
        // text had at that moment. With a preferred width of 200 the background is 130 + 30 + 200
        // + 35 = 395 wide and 100 high.
        float bgWidth = image + SPACE_SIZE + (_message?.preferredWidth ?? 0) + MESSAGE_WIDTH_OFFSET;
        Vector2 bgSize = new Vector2(bgWidth, bg);

        if(_message != null)
        {
            _message.fontSize = TEXT_SIZE;
            _message.rectTransform.sizeDelta = new Vector2(_message.preferredWidth, bg);
        }

        if(_bg != null)
        {
            _bg.rectTransform.sizeDelta = bgSize;
        }
        
        if(_rect != null)
        {
            _rect.sizeDelta = bgSize;
        }
    }

    public void SetAlpha(float alpha)
    {
        if(_canvasGroup != null)
        {
            _canvasGroup.alpha = alpha;
        }
    }

    public void SetPosition(float y)
    {
        if(_rect != null)
        {
            // x is reset to 0 on every call; only the vertical position is driven.
            _rect.anchoredPosition = new Vector2(0, y);
        }
    }

    public void FadeIn(float alpha, Action onComplete = null)
    {
        StartCoroutine(DoFadeIn(alpha, onComplete));
    }

    IEnumerator DoFadeIn(float targetAlpha, Action onComplete)
    {
        // Blocks until Setup's image callback sets init; without an image loader Setup sets it directly.
        yield return new WaitUntil(() => init);

        float t = 0;
        // The resting position is wherever the notice sits now; it starts 125 units below that and
        // rises.
        float origin = _rect.anchoredPosition.y;
        
        SetAlpha(0);
        SetPosition(origin - FADE_DISTANCE);

        while(t <= FADE_IN_TIME)
        {
            t += Time.deltaTime;
            // Both lerps start from the current value, with elapsed seconds as the factor. That
            // factor is only about 0.25 by the end, so the values don't reach their targets inside
            // the loop; the two lines after it snap them there.
            SetAlpha(Mathf.Lerp(_canvasGroup.alpha, targetAlpha, t));
            SetPosition(Mathf.Lerp(_rect.anchoredPosition.y, origin, t));
            yield return new WaitForEndOfFrame();
        }

        SetPosition(origin);
        SetAlpha(targetAlpha);
        _startMove = Time.time;
        // Update takes over positioning only from this point, after the fade has landed exactly on
        // `origin`.
        _enableMove = true;
        onComplete?.Invoke();
    }

    public void FadeOut(Action onComplete = null)
    {
        StartCoroutine(DoFadeOut(onComplete));
    }

    IEnumerator DoFadeOut(Action onComplete)
    {
        float t = 0;
        // Easing is turned off before the slide, or Update would pull the notice back toward
        // `_targetMove` on every frame.
        _enableMove = false;

        float origin = _rect.anchoredPosition.y;

        // The fade always starts from full opacity, whatever alpha FadeIn used.
        SetAlpha(1);

        while(t <= FADE_OUT_TIME)
        {
            t += Time.deltaTime;
            // The motion is linear: at t = 0.125 the notice is 62.5 above origin at alpha 0.5, and
            // at 0.25 it is 125 above at alpha 0.
            SetPosition(origin + (FADE_DISTANCE * (t / FADE_OUT_TIME)));
            SetAlpha(1 - (t / FADE_OUT_TIME));
            yield return new WaitForEndOfFrame();
        }
        onComplete?.Invoke();
        // The callback runs before destruction; callers must not use this component once it has
        // been invoked.
        Destroy(gameObject);
    }

    public void TranslatePos(float y, float alpha, float time, Action callback = null)
    {
        // Offsets add up: two calls of +100 from the initial 0 give a target of 200, and Update
        // then eases toward it.
        _targetMove += y;
        _startMove = Time.time;
    }

    /// <summary>
    /// Eases toward `targetY` and `alpha`, using elapsed seconds as the lerp factor, then snaps to
    /// the exact values before invoking the callback.
    /// </summary>
    IEnumerator DoMoveTo(float targetY, float alpha, float time, Action onComplete)
    {
        float t = 0;

        while(t <= time)
        {
            SetPosition(Mathf.Lerp(_rect.anchoredPosition.y, targetY, t));
            SetAlpha(Mathf.Lerp(_canvasGroup.alpha, alpha, t));
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        SetPosition(targetY);
        SetAlpha(alpha);
        onComplete?.Invoke();
    }

    public void Idle(float time, Action onComplete)
    {
        StartCoroutine(DoIdle(time, onComplete));
    }

    IEnumerator DoIdle(float time, Action onComplete)
    {
        // Waits in scaled time, so a time scale of 0 holds the callback back.
        yield return new WaitForSeconds(time);
        onComplete?.Invoke();
    }
}

/*
 * Slides a UI panel in from one side and out toward another, easing its local position with
 * SmoothDamp each frame. FadeIn or FadeOut sets up the direction and state, then Update drives
 * DoFadeIn or DoFadeOut until the panel arrives or the smooth time has passed, and then the
 * callback runs. Unless a component ignores them, static values in UIFadeTransitionOverride
 * replace its serialized directions and times. An optional cover image goes to full alpha at
 * slide-in, and a coroutine fades it out as the panel nears its resting place.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIFadeTransitionOverride  
{ 
    /// <summary>
    /// Static, so each construction replaces the values that every UIFadeTransition reads. A
    /// direction of None or a time of zero or less leaves a component's own setting in place.
    /// </summary>
    public static Direction FadeIn    { get; private set; } 
    public static Direction FadeOut   { get; private set; } 
    public static float FadeInSmoothTime   { get; private set; } 
    public static float FadeOutSmoothTime   { get; private set; } 
 
    public UIFadeTransitionOverride(Direction fadeIn, Direction fadeOut, float fadeInSmoothTime, float fadeOutSmoothTime)  
    { 
        FadeIn = fadeIn;  
        FadeOut = fadeOut;  
        FadeInSmoothTime = fadeInSmoothTime; 
        FadeOutSmoothTime = fadeOutSmoothTime; 
    } 
} 

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(RectTransform))]
public class UIFadeTransition : MonoBehaviour
{
    public enum Fade
    {
        None,
        FadeIn,
        FadeOut,
    }
    
    [SerializeField] private Direction          fadeIn              = Direction.RightToLeft;
    [SerializeField] private Direction          fadeOut             = Direction.LeftToRight;
    [SerializeField] private float              fadeInSmoothTime    = 0.08f;
    [SerializeField] private float              fadeOutSmoothTime   = 0.1f;
    [SerializeField] private bool               ignoreOverride;
 
    [SerializeField] private Image              fadeImage;
    
    private CanvasGroup canvasGroup;
    private RectTransform rectTransform;
    
    private Fade fade = Fade.None;
    /// <summary>
    /// SmoothDamp's velocity, carried from frame to frame by ref.
    /// </summary>
    private float currenctVelocity;
    /// <summary>
    /// Reset on each FadeIn, so the cover image fade starts at most once per slide-in.
    /// </summary>
    private bool doFadeImage = true;
    private bool fading;
    private bool fadeComplete = false;
    
    private Action onComplete;
    /// <summary>
    /// Resting position, recorded the first time either fade runs. Slide-in targets it and
    /// slide-out offsets from it.
    /// </summary>
    private Vector3 defaultLocalPos;
    private float startFadeTime;
    private readonly float currentFadePos = 50f; // the value that the UI willl start to fade the black.

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    protected void Update()
    {
        if (!fading) { return; }
        switch (fade)
        {
            case Fade.FadeIn: DoFadeIn(); break;
            case Fade.FadeOut: DoFadeOut(); break;
        }
    }

    public void FadeIn(Action onComplete = null)
    {
        // Override values are copied into the serialized fields, so they stay in effect for later
        // fades even after the override goes back to None.
        if (!ignoreOverride)
        {
            if (UIFadeTransitionOverride.FadeIn != Direction.None)
            {
                fadeIn = UIFadeTransitionOverride.FadeIn;
            }

            if (UIFadeTransitionOverride.FadeInSmoothTime > 0)
            {
                fadeInSmoothTime = UIFadeTransitionOverride.FadeInSmoothTime;
            }
        }
        
        // Returns before the callback is stored, so a None direction never invokes it.
        if (fadeIn == Direction.None) { return; }
        this.onComplete = onComplete;

        // The first fade call records the resting position, and later calls reuse it.
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
            defaultLocalPos = rectTransform.localPosition;
        }

        if (canvasGroup == null) canvasGroup = GetComponent<CanvasGroup>();
        // The panel is fully opaque from the start of a slide-in; only the cover image fades.
        canvasGroup.alpha = 1f;
        fade = Fade.FadeIn;

        doFadeImage = true;
        if (fadeImage != null)
        {
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1f );
            fadeImage.gameObject.SetActive(true);
        }
        
        // Places the panel one full width or height away from rest on the side it enters from. For
        // example, RightToLeft with width 400 and rest x 0 starts at x 400.
        switch (fadeIn)
        {
            case Direction.TopToBottom:    transform.localPosition = new Vector2(transform.localPosition.x, defaultLocalPos.y + rectTransform.rect.height  ); break;
            case Direction.BottomToTop:    transform.localPosition = new Vector2(transform.localPosition.x, defaultLocalPos.y - rectTransform.rect.height  ); break;
            case Direction.LeftToRight:    transform.localPosition = new Vector2(defaultLocalPos.x - rectTransform.rect.width, transform.localPosition.y ); break;
            case Direction.RightToLeft:    transform.localPosition = new Vector2(defaultLocalPos.x + rectTransform.rect.width, transform.localPosition.y ); break;
        }
          
        if (!gameObject.activeSelf) { gameObject.SetActive(true); }
        fading = true;
        fadeComplete = false;
        startFadeTime = Time.time;
    }
    
    public void FadeOut(Action onComplete = null)
    {
        if (!ignoreOverride) 
        { 
            if (UIFadeTransitionOverride.FadeOut != Direction.None) 
            { 
                fadeOut = UIFadeTransitionOverride.FadeOut; 
            } 
 
            if (UIFadeTransitionOverride.FadeOutSmoothTime > 0) 
            { 
                fadeOutSmoothTime = UIFadeTransitionOverride.FadeOutSmoothTime; 
            } 
        } 
 
        if (fadeOut == Direction.None) { return; }; 
        this.onComplete = onComplete;
        
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
            defaultLocalPos = rectTransform.localPosition;
        }

        // Unlike FadeIn, slide-out starts from the panel's current position and leaves alpha
        // unchanged until the first frame.
        if (canvasGroup == null) canvasGroup = GetComponent<CanvasGroup>();

        if (!gameObject.activeSelf) { gameObject.SetActive(true); }
        
        fade = Fade.FadeOut;
        fading = true;
        fadeComplete = false;
        startFadeTime = Time.time;
    }

    /// <summary>
    /// Runs once per frame during a slide-in, easing only the axis the direction moves along toward
    /// its resting value.
    /// </summary>
    private void DoFadeIn()
    {
        float pos = 0;
        float abs = 0;
        float finalPos = 0;
        switch (fadeIn)
        {
            case Direction.TopToBottom: 
            case Direction.BottomToTop:
                finalPos = defaultLocalPos.y;
                pos = Mathf.SmoothDamp(transform.localPosition.y, finalPos, ref currenctVelocity, fadeInSmoothTime);
                transform.localPosition = new Vector2(transform.localPosition.x, pos);
                abs = Mathf.Abs(transform.localPosition.y);
                break;
                
            case Direction.LeftToRight: 
            case Direction.RightToLeft:
                finalPos = defaultLocalPos.x;
                pos = Mathf.SmoothDamp(transform.localPosition.x, finalPos, ref currenctVelocity, fadeInSmoothTime);
                transform.localPosition = new Vector2(pos, transform.localPosition.y);
                abs = Mathf.Abs(transform.localPosition.x);
                break;
        }
        
        // Ends when the absolute position matches the rest value or the smooth time has passed.
        // With the default 0.08 s, the panel snaps home after about five frames at 60 fps.
        if (Mathf.Approximately(abs, finalPos) || startFadeTime + fadeInSmoothTime < Time.time)
        {
            Debug.Log("Fade in complete");
            canvasGroup.alpha = 1f;
            transform.localPosition = new Vector2(defaultLocalPos.x, defaultLocalPos.y);
            
            if (fadeImage != null)
            {
                fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0f );
            }
            
            // Clearing fading before the callback lets the callback start another fade, which
            // Update then runs.
            StopFade();
            onComplete?.Invoke();
            fadeComplete = true;
        }

        if (doFadeImage) //Fade black down when transtion reach the current point.
        {
            // Triggers once the rest value minus the absolute position is at most currentFadePos.
            // For example, with rest x 300 and LeftToRight at width 400, the start x of -100 gives
            // 200, and the image fade begins once x reaches 250.
            if (finalPos - abs <= currentFadePos)
            {
                doFadeImage = false;
                // After 0.2 s the image is deactivated. A null image ends the coroutine before the
                // callback, so the lambda never touches it.
                StartCoroutine(FadeDownImage(fadeImage, 0.2f, () =>
                {
                    fadeImage.gameObject.SetActive(false);
                }));
            }
        }
    }
    
    /// <summary>
    /// The target is one width or height past rest in the direction of travel, and alpha falls as
    /// the absolute position approaches the target. With rest x 0, width 400 and LeftToRight the
    /// target is 400, so x 100 gives alpha 0.75.
    /// </summary>
    private void DoFadeOut()
    {
        float pos = 0;
        float abs = 0;
        float finalPos = 0;

        switch (fadeOut)
        {
            case Direction.TopToBottom:    
                finalPos = defaultLocalPos.y - rectTransform.rect.height;
                pos = Mathf.SmoothDamp(transform.localPosition.y, finalPos, ref currenctVelocity, fadeOutSmoothTime);
                transform.localPosition = new Vector2(transform.localPosition.x, pos);
                abs = Mathf.Abs(transform.localPosition.y);
                canvasGroup.alpha = 1f - Mathf.Abs(transform.localPosition.y) / finalPos;
                break;
                
            case Direction.BottomToTop:    
                finalPos = defaultLocalPos.y + rectTransform.rect.height;
                pos = Mathf.SmoothDamp(transform.localPosition.y, finalPos, ref currenctVelocity, fadeOutSmoothTime);
                transform.localPosition = new Vector2(transform.localPosition.x, pos);
                abs = Mathf.Abs(transform.localPosition.y);
                canvasGroup.alpha = 1f - Mathf.Abs(transform.localPosition.y) / finalPos;
                break;
                
            case Direction.LeftToRight:    
                finalPos = defaultLocalPos.x + rectTransform.rect.width;
                pos = Mathf.SmoothDamp(transform.localPosition.x, finalPos, ref currenctVelocity, fadeOutSmoothTime);
                transform.localPosition = new Vector2(pos, transform.localPosition.y);
                abs = Mathf.Abs(transform.localPosition.x);
                canvasGroup.alpha = 1f - Mathf.Abs(transform.localPosition.x) / finalPos;
                break;
                
            case Direction.RightToLeft:    
                finalPos = defaultLocalPos.x - rectTransform.rect.width;
                pos = Mathf.SmoothDamp(transform.localPosition.x, finalPos, ref currenctVelocity, fadeOutSmoothTime);
                transform.localPosition = new Vector2(pos, transform.localPosition.y);
                abs = Mathf.Abs(transform.localPosition.x);
                canvasGroup.alpha = 1f - Mathf.Abs(transform.localPosition.x) / finalPos;
                break;
        }

        // Uses the same end rule as slide-in, then snaps the panel onto the target and makes it
        // fully transparent.
        if (Mathf.Approximately(abs, finalPos) || startFadeTime + fadeOutSmoothTime < Time.time)
        {
            Debug.Log("Fade out complete");
            canvasGroup.alpha = 0f;

            switch (fadeOut)
            {
                case Direction.TopToBottom:    
                case Direction.BottomToTop:    
                    transform.localPosition = new Vector2(defaultLocalPos.x,finalPos); 
                    break;
                case Direction.LeftToRight:     
                case Direction.RightToLeft:     
                    transform.localPosition = new Vector2(finalPos, defaultLocalPos.y); 
                    break;
                default:
                    // Any other direction returns here, so fading stays set, the callback does not
                    // run, and the next frame repeats the check.
                    return;
            }
            
            if (fadeImage != null)
            {
                fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0f );
            }
            StopFade();
            onComplete?.Invoke();
            fadeComplete = true;
        }
    }

    /// <summary>
    /// Only halts the per-frame drive: the callback is not invoked, and position and alpha stay
    /// where they are.
    /// </summary>
    public void StopFade() => fading = false;
    public bool IsFadeComplete() => fadeComplete;

    /// <summary>
    /// Forces the image opaque, then lowers alpha linearly with elapsed time. The counter is
    /// clamped to fadeTime, so the last step lands exactly on 0 and the loop ends; 0.2 s at 60 fps
    /// takes about 12 frames.
    /// </summary>
    private IEnumerator FadeDownImage(Image image, float fadeTime, Action action = null)
    {
        if (image == null) { yield break; }
    
        float counter = 0;
    
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1f );
        while (image.color.a > 0)
        {
            counter += Time.deltaTime;
            if (counter > fadeTime)
            {
                counter = fadeTime;
            }

            image.color = new Color(image.color.r, image.color.g, image.color.b, 1 - (counter / fadeTime));
            yield return new WaitForEndOfFrame();
        }
    
        action?.Invoke();
    }

}

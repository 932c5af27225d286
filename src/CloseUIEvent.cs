/*
 * Base for closable panels. DoClose runs the actions registered through AddCleanupEvent, fades the
 * background and child graphics to transparent behind UIBlockingScreen, then runs the caller's
 * callback and destroys the object. OnDestroy also runs the actions, and the list is cleared after
 * each run, so every registration fires once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class CloseUIEvent : MonoBehaviour
{
    [SerializeField] Image _background;
    [SerializeField] float _fadeOutTime;

    private readonly List<System.Action> closeAction = new List<System.Action>();

    public void FadeOutBackground(System.Action callback = null)
    {
        UIBlockingScreen.Show();

        StartCoroutine(DoFadeOutBackground(_fadeOutTime , () => 
        {
            callback?.Invoke();
            UIBlockingScreen.Close();
        }));
    }

    IEnumerator DoFadeOutBackground(float fadeTime , System.Action callback)
    {
        if (!_background)
        {
            callback?.Invoke();
            UIBlockingScreen.Close();
            yield break;
        }

        float finishTime = Time.time + fadeTime;
        float defaultAlpha = _background.color.a;
        _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, defaultAlpha);

        while (Time.time < finishTime)
        {
            // Alpha falls linearly from the background's starting alpha to 0. For example, a start
            // of 0.8 with a 0.5 s fade and 0.25 s left gives 0.8 × 0.5 = 0.4. A zero fade time
            // skips the loop, so there is no division by zero.
            float currentAlpha = defaultAlpha * ((finishTime - Time.time) / fadeTime);
            _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, currentAlpha);

            // Children get the alpha derived from the background, not a scaled version of their
            // own alpha.
            foreach (var img in GetComponentsInChildren<Image>())
            {
                img.color = new Color(img.color.r, img.color.g, img.color.b, currentAlpha);
            }

            foreach (var text in GetComponentsInChildren<Text>())
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, currentAlpha);
            }

            foreach (var text in GetComponentsInChildren<TMPro.TMP_Text>())
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, currentAlpha);
            }


            yield return new WaitForEndOfFrame();
        }

        // After the loop only the background is forced to 0; children keep the last value the loop
        // set.
        _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 0.0f);
        callback?.Invoke();
    }

    public void AddCleanupEvent(System.Action f)
    {
        closeAction.Add(f);
    }

    public void DoClose(System.Action onFadeOutFinished = null)
    {
        // Cleanup runs before the fade starts, not after it.
        CleanUp();
        FadeOutBackground(() =>
        {
            onFadeOutFinished?.Invoke();
            Destroy(gameObject);
        });
    }

    void CleanUp()
    {
        foreach (var item in closeAction)
        {
            item?.Invoke();
        }
        closeAction.Clear();

    }

    protected virtual void OnDestroy()
    {
        CleanUp();
    }

}

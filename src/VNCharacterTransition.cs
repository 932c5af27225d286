/*
 * Supplies named coroutines that switch the screen from one character object to another.
 * GetTransition looks one up by name and returns null for unknown names; the caller runs it.
 * isTransitioning is set while one runs and cleared just before its final frame wait. None
 * destroys the origin and shows the target at once. Flicker toggles the two back and forth before
 * settling on the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class VNCharacterTransition
{
    private static Dictionary<string, Func<GameObject, GameObject, Action, IEnumerator>> TransitionDict = new()
    {
        { CharacterTransitionType.None, NoneTransition },
        { CharacterTransitionType.Flicker, FlickerTransition }
    };

    public static bool isTransitioning { get; private set; } = false;

    public static Func<GameObject, GameObject, Action, IEnumerator> GetTransition(string transitionName)
    {
        if (!TransitionDict.ContainsKey(transitionName))
        {
            return null;
        }

        return TransitionDict[transitionName];
    }

    private static IEnumerator NoneTransition(GameObject origin, GameObject target, Action onCompleted)
    {
        isTransitioning = true;

        if (origin != null)
        {
            UnityEngine.Object.Destroy(origin);
        }

        if (target)
        {
            target.SetActive(true);
        }

        onCompleted?.Invoke();
        isTransitioning = false;

        yield return new WaitForEndOfFrame();
    }

    private static IEnumerator FlickerTransition(GameObject origin, GameObject target, Action onCompleted)
    {
        var flickerTime = 3.0f;
        float currentTime = 0f;

        // With no origin, Flicker ends at once without showing the target or calling onCompleted.
        if (origin == null)
        {
            yield break;
        }

        isTransitioning = true;
        target.SetActive(false);
        yield return new WaitForSeconds(0.2f);

        // Each pass shows one of the pair and hides the other for 0.09 s. Measured time adds up
        // until it passes 3 s, roughly 34 passes.
        do
        {
            var startTime = Time.time;
            origin.SetActive(!origin.activeSelf);
            target.SetActive(!origin.activeSelf);
            yield return new WaitForSeconds(0.09f);

            currentTime += Time.time - startTime;

        } while (currentTime <= flickerTime);

        // The origin is removed, and the target stays visible for a 1 s pause before the callback
        // runs.
        UnityEngine.Object.Destroy(origin);
        target.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        onCompleted?.Invoke();
        isTransitioning = false;

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Applies the colour's RGB to every SpriteMeshInstance and SpriteRenderer below target,
    /// forcing alpha to 1.
    /// </summary>
    private static void SetColor(GameObject target, Color color)
    {
        foreach (var img in target.GetComponentsInChildren<Anima2D.SpriteMeshInstance>())
        {
            img.color = new Color(color.r, color.g, color.b, 1f);
        }

        foreach (var img in target.GetComponentsInChildren<SpriteRenderer>())
        {
            img.color = new Color(color.r, color.g, color.b, 1f);
        }
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Pans the character layer so the focused slot comes to the middle, the same move BGTransition
/// gives the background: slot 0 moves the layer right, 1 centres it, 2 moves it left.
/// </summary>
public class CharTransition : MonoBehaviour
{
    [SerializeField] private float distance = 2.2f;

    public void Move(int slot, System.Action callback)
    {
        StoryUtility.Transition(gameObject, slot, distance, callback);
    }

    /// <summary>
    /// Called by name when the tween started in StoryUtility.Transition ends.
    /// </summary>
    public void OnTransitionInComplete(object hash)
    {
        ((hash as Hashtable)?["callback"] as System.Action)?.Invoke();
    }
}

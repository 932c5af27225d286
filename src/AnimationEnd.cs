/*
 * Raises OnEnd when OnAnimationEnd is called, for example by an animation event, but only if
 * something has subscribed.
 */
using System;
using UnityEngine;

public class AnimationEnd : MonoBehaviour 
{
    public event Action OnEnd;
    
	private void OnAnimationEnd()
	{
		OnEnd?.Invoke();
	}
}

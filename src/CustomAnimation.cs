/*
 * Two transitions for story UI: BGTransition runs a StoryUtility move on its object and blurs
 * every image under it, while BoxChatTransition scales its object from zero to 1.05 and then eases
 * it back to 1.
 */
using Pritaza;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BGTransition : MonoBehaviour
{
    public void Move(int dir, System.Action callback)
    {
        StoryUtility.Transition(gameObject, dir, 2.2f, callback);
        float desaturation = 0f;
        // Desaturation stays 0 only for dir -1; any other direction passes 0.002 to the blur.
        if (dir != -1)
            desaturation = 0.002f;
        List<GameObject> imgs = new List<GameObject>();
        Utils.GetObjectsImage(this.transform, ref imgs);
        StoryUtility.BlurObject(imgs, desaturation, this);
    }
}

public class BoxChatTransition : MonoBehaviour
{
    public void Do()
    {
        transform.localScale = Vector3.zero;
        var hash = new Hashtable();
        hash["callback"] = null;
        // The completion handler is named by a string here, so this name must match the method
        // below.
        Tween.ScaleTo(gameObject, new Vector3(1.05f, 1.05f, 1.05f), 0.15f, new Tween.Options() { ease_type = "easeOutBack" }, new Tween.OnComplete() { callback = "OnTransitionInComplete", callback_params = hash });

    }
    public void OnTransitionInComplete(object hash)
    {
        Hashtable iHash = hash as Hashtable;
        if (iHash["callback"] != null)
        {
            (iHash["callback"] as System.Action).Invoke();
        }
        Tween.ScaleTo(gameObject, new Vector3(1f, 1f, 1f), 0.1f, new Tween.Options() { ease_type = "spring" });
    }
}

/*
 * Holds one blocker in a static field, kept across scene loads, which Show and Close toggle from
 * anywhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlockingScreen : MonoBehaviour
{
    [SerializeField]
    private GameObject blockingObj;

    private static GameObject blocking;

    protected void Awake()
    {
        if (blocking == null)
        {
            blocking = blockingObj;
            DontDestroyOnLoad(blocking);
        }

        // Every instance's Awake hides the shared blocker, even when it came from an earlier
        // instance.
        if (blocking != null)
        {
            blocking.SetActive(false);
        }
    }

    public static void Show()
    {   
        if (blocking != null)
        {
            blocking.SetActive(true);
        }
    }

    public static void Close()
    {
        if (blocking != null)
        {
            blocking.SetActive(false);
        }
    }
}

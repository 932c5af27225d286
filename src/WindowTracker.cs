/*
 * Reports its GameObject by name to every scene behaviour implementing IWindowTrackerReceiver,
 * once as opened on Start and once as closed on destroy.
 */
using System.Linq;
using UnityEngine;

public class WindowTracker : MonoBehaviour
{
    private void Awake()
    {
        // Unity appends "(Clone)" to instantiated copies, so stripping it makes the reported name
        // match the prefab name that WindowTrackerHelper.IsOpening compares.
        name = name.Replace("(Clone)", "");
    }
    private void Start()
    {
        foreach (IWindowTrackerReceiver item in FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None).OfType<IWindowTrackerReceiver>())
        {
            item.OnWindowOpen(name, gameObject);
        }
    }

    private void OnDestroy()
    {
        foreach (IWindowTrackerReceiver item in FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None).OfType<IWindowTrackerReceiver>())
        {
            item.OnWindowClose(name, gameObject);
        }
    }
}

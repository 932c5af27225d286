using UnityEngine;

/// <summary>
/// A helper class to run coroutines non monobehaviour classes.
/// </summary>
public class MonoBehaviourHelper : MonoBehaviour
{
    private static MonoBehaviour _instance;
    
    /// <summary>
    /// Get a Singleton instance of the helper.
    /// </summary>
    public static MonoBehaviour Instance
    {
        get
        {
            // Made on first use and kept across scene loads, so coroutines started here survive
            // scene changes.
            if (!_instance)
            {
                var obj = new GameObject("MonoBehaviourHelper");
                DontDestroyOnLoad(obj);
                
                _instance = obj.AddComponent<MonoBehaviourHelper>();
            }
 
            return _instance;
        }
    }
}

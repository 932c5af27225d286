/*
 * Pools UISearchResult instances. Setup must run before Get or Release because it builds the pool.
 * Get activates a pooled or new clone and fills it with data; Release deactivates the object and
 * passes it to onRelease.
 */
using System;
using UnityEngine;
using UnityEngine.Pool;

public class SearchResultFactory : MonoBehaviour
{
    [SerializeField] private UISearchResult template;
    private ObjectPool<UISearchResult> pool;

    public void Setup(Action<UISearchResult> onRelease)
    {
        // The duplicate-release check is off, the default capacity is 10 and at most 10000
        // inactive objects are kept.
        pool = new(
          () =>
          {
              return Instantiate(template);
          },
          (obj) =>
          {
              obj.gameObject.SetActive(true);
          },
          (obj) =>
          {
              obj.gameObject.SetActive(false);

              onRelease?.Invoke(obj);
          },
          (obj) =>
          {
              return;
          },
          false, 10, 10000);
    }

    public UISearchResult Get(UISearchResult.Data data)
    {
        var obj = pool.Get();

        if (obj)
        {
            obj.Setup(data);

            return obj;
        }

        return null;
    }

    public void Release(UISearchResult obj)
    {
        pool.Release(obj);
    }
}

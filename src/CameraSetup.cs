/*
 * On Awake, gives a Canvas on this object Camera.main as its world camera and, when
 * setSortingLayer is on, applies sortingLayerName; Setup can be run again later.
 */
using UnityEngine;

public class CameraSetup : MonoBehaviour
{
    public bool setSortingLayer;
    public string sortingLayerName;
    private void Awake()
    {
        Setup();
    }

    public void Setup()
    {

        if (TryGetComponent<Canvas>(out Canvas canvas))
        {
            canvas.worldCamera = Camera.main;
            if (setSortingLayer)
            {
                canvas.sortingLayerName = sortingLayerName;
            }
        }
    }
}

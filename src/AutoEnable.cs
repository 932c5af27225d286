/*
 * Sets the assigned behaviour back to enabled in any frame where it is found disabled.
 */
using UnityEngine;

public class AutoEnable : MonoBehaviour
{
    [SerializeField] private Behaviour behaviour;

    private void Update()
    {
        if (!behaviour.enabled)
        {
            behaviour.enabled = true;
        }
    }
}

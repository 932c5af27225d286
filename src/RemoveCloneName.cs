/*
 * On Awake, removes every "(Clone)" that Instantiate appends from this object's name.
 */
using UnityEngine;

public class RemoveCloneName : MonoBehaviour
{
    private void Awake()
    {
        this.name = this.name.Replace("(Clone)", "");
    }
}

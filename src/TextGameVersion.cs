/*
 * Writes a label with the application version into this object's Text once, during Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class TextGameVersion : MonoBehaviour
{
    void Awake()
    {
        var gameVersion = this.gameObject.GetComponent<UnityEngine.UI.Text>();
        gameVersion.text = "BuzzDe v" + Application.version;
    }
}

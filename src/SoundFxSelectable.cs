/*
 * Adds a click sound to the Selectable on the same object. If the Selectable has a public onClick
 * property holding a UnityEvent, as Button does, the sound is added as a listener. Otherwise a
 * nested pointer-click handler plays it while the Selectable is active, enabled and interactable.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(Selectable))]
public class SoundFxSelectable : MonoBehaviour
{
    [SerializeField]
    private SoundFxPlayerEx.ButtonSoundType sound;
    public SoundFxPlayerEx.ButtonSoundType Sound => sound;

    private void Awake()
    {
        var selectable = GetComponent<Selectable>();

        // Reflection lets any Selectable subtype with an onClick UnityEvent work without a type
        // check.
        PropertyInfo propertyClick = selectable.GetType().GetProperty("onClick");
        if (propertyClick != null)
        {
            if (propertyClick.GetValue(selectable) is UnityEvent unityEventOnClick)
            {
                unityEventOnClick.AddListener(() =>
                {
                    // Reads Sound at click time, while the fallback handler copies it once in
                    // Awake.
                    SoundFxPlayerEx.PlayFxButton(Sound);
                });
                return;
            }
        }

        var shooter = gameObject.AddComponent<SoundFxSelectableShooter>();
        shooter.Setup(Sound, selectable);
    }

    private class SoundFxSelectableShooter : MonoBehaviour, IPointerClickHandler
    {
        private Selectable selectable;
        private SoundFxPlayerEx.ButtonSoundType type;

        public void Setup(SoundFxPlayerEx.ButtonSoundType type, Selectable selectable)
        {
            this.type = type;
            this.selectable = selectable;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Matches the states in which the Selectable itself ignores input, so disabled
            // controls stay silent.
            if (!selectable || !selectable.gameObject.activeSelf || !selectable.enabled || !selectable.interactable)
            {
                return;
            }

            SoundFxPlayerEx.PlayFxButton(type);
        }
    }
}

/*
 * Builds a tutorial overlay. Setup walks the data's steps in order and picks the top or bottom
 * description prefab for each. CreateTutorialObject copies the named scene object, or the swipe
 * prefab, under this object, strips its button components, applies the step's position, size,
 * anchors and alpha, then attaches a description. The close button or Close runs the caller's
 * onClose and destroys the overlay; the close action exists only once Setup has finished every
 * step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour
{
    [SerializeField] private GameObject swipePrefab;
    [SerializeField] private ButtonManager closeBtn;

    System.Action closeTutorialAction;

    public void Setup(TutorialData data, System.Action onClose)
    {
        // Empty data returns before the close action is set, so Close then does nothing.
        if (data == null || data.tutorialObjects == null || data.tutorialObjects.Count == 0)
        {
            Debug.LogWarning("No tutorial objects found in the data.");
            return;
        }

        foreach (var tutorialObject in data.tutorialObjects)
        {
            UITutorialDescription descriptionPrefab = null;
            switch (tutorialObject.descriptionPosition)
            {
                case TutorialDescriptionPosition.Top:
                    descriptionPrefab = data.topDescriptionPrefab;
                    break;
                case TutorialDescriptionPosition.Bottom:
                    descriptionPrefab = data.bottomDescriptionPrefab;
                    break;
                // An unlisted position ends Setup here: later steps are not built and the close
                // action is never assigned.
                default:
                    return;
            }

            CreateTutorialObject(tutorialObject, descriptionPrefab);
        }

        closeTutorialAction = () =>
        {
            onClose?.Invoke();
            Destroy(gameObject);
        };

        if (closeBtn != null)
        {
            closeBtn.AddAndReplaceListener(closeTutorialAction, false);
        }
    }

    private void CreateTutorialObject(TutorialObject data, UITutorialDescription descriptionPrefab)
    {

        RectTransform originObj = null;

        GameObject instanttiatedObj;
        Transform hookPoint;
        // The swipe prefab's first child becomes the hook for the description, and its indicator
        // is hidden.
        if (data.path.Equals("swipe"))
        {
            instanttiatedObj = Instantiate(swipePrefab, this.transform);
            hookPoint = instanttiatedObj.transform.GetChild(0);
        }
        else
        {
            // Try to find the game object using the path
            GameObject objectToInstantiate = null;

            if (data.path.Contains("<"))
            {
                // A path such as "Canvas/Item<1/2/3>/Icon" splits into "Canvas/Item", "1/2/3" and
                // "/Icon". Canvas/Item1, Item2 and Item3 are tried in order, and the first that
                // exists leads to Canvas/Item1/Icon. Fewer than three parts throws
                // IndexOutOfRangeException.
                string[] paths = data.path.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);

                string basePath = paths[0];
                string maths = paths[1];
                string dynamicPath = paths[2];

                foreach (var num in maths.Split('/'))
                {
                    if (GameObject.Find($"{basePath}{num}") != null)
                    {
                        objectToInstantiate = GameObject.Find($"{basePath}{num}{dynamicPath}");
                        break;
                    }
                }
            }
            else
            {
                objectToInstantiate = GameObject.Find(data.path);
            }


            if (objectToInstantiate == null)
            {
                Debug.LogError($"Object with path '{data.path}' not found.");
                return;
            }

            // The clone does not keep its world position, so its local layout values carry over
            // under the overlay, and it is forced active.
            instanttiatedObj = Instantiate(objectToInstantiate, this.transform, false);
            instanttiatedObj.SetActive(true);
            hookPoint = instanttiatedObj.transform;

            // When a ButtonManager is present, it and the SoundFxSelectable and Button components
            // are removed, so the copy carries no button behaviour; Destroy takes effect at the
            // end of the frame.
            if (instanttiatedObj.TryGetComponent<ButtonManager>(out var btnManager))
            {
                Destroy(btnManager);
                Destroy(instanttiatedObj.GetComponent<SoundFxSelectable>());
                Destroy(instanttiatedObj.GetComponent<UnityEngine.UI.Button>());
            }

            // subPath names a child of the copy to switch on.
            if (!string.IsNullOrEmpty(data.subPath))
            {
                var subObj = instanttiatedObj.transform.Find(data.subPath);

                if (subObj != null)
                {
                    subObj.gameObject.SetActive(true);
                }
            }

            // The source's RectTransform supplies the base position in Add mode; for swipe it
            // stays null.
            originObj = objectToInstantiate.GetComponent<RectTransform>();
        }

        var instanceRT = instanttiatedObj.GetComponent<RectTransform>();
        if (instanceRT)
        {
            // Notch
            Vector2 notchOffset = Vector2.zero;
            // Only y is offset. Top uses the gap above the safe area, so a screen height of 2400
            // with safeArea.yMax 2310 gives 90; Bottom uses safeArea.yMin.
            if (data.addNotch)
            {
                switch (data.notchPosition)
                {
                    case NotchPosition.Top:
                        notchOffset.y = Screen.height - Screen.safeArea.yMax;
                        break;
                    case NotchPosition.Bottom:
                        notchOffset.y = Screen.safeArea.yMin;
                        break;
                }
            }

            // Set properties
            if (data.setPositionType == SetPositionType.Add)
            {
                // The notch offset is only applied in Add mode.
                instanceRT.anchoredPosition = originObj != null ? originObj.anchoredPosition + data.position + notchOffset : data.position + notchOffset;
            }
            else
            {
                // Other position types set the step's position directly and ignore the source
                // position.
                instanceRT.anchoredPosition = data.position;
            }

            // Vector2 is a struct, so Set changes this local copy, which is then written back; any
            // dimension without its flag keeps the copy's size.
            Vector2 size = new Vector2(instanceRT.sizeDelta.x, instanceRT.sizeDelta.y);
            if(data.setWidth)
            {
                size.Set(data.width, size.y);
            }
            if (data.setHeigh)
            {
                size.Set(size.x, data.heigh);
            }
            instanceRT.sizeDelta = size;

            if (data.setAnchorMin)
            {
                instanceRT.anchorMin = data.anchorMin;
            }
            if (data.setAnchorMax)
            {
                instanceRT.anchorMax = data.anchorMax;
            }
        }

        if (instanttiatedObj.TryGetComponent<Image>(out var imageComponent))
        {
            // Adds the offset to the image's alpha; a negative value dims it.
            imageComponent.color += new Color(0f, 0f, 0f, data.imageAlphaOffset);
        }

        // Parenting to the hook point makes the description follow the copy.
        CreateDescription(new DescriptionSetupData 
        {
            parent = hookPoint,
            prefab = descriptionPrefab,
            description = data.description, 
            descriptionSide = data.messageSide,
            pointerLength = data.length, 
            pointerOffset = data.descPointerOffset, 
            showIndicator = !data.path.Equals("swipe"), 
            pointerPosition = data.descriptionPosition
        });
    }

    public struct DescriptionSetupData
    {
        public Transform parent;
        public UITutorialDescription prefab;
        public string description;
        public Side descriptionSide;
        public float pointerLength;
        public Vector2 pointerOffset;
        public bool showIndicator;
        public TutorialDescriptionPosition pointerPosition;
    }

    private void CreateDescription(DescriptionSetupData data)
    {
        // Instantiated without keeping world position, so the prefab's local layout applies
        // relative to the hook point.
        var desc = Instantiate(data.prefab, data.parent, false);
        desc.Setup(data.description, data.descriptionSide, data.pointerPosition, data.pointerLength, data.pointerOffset, data.showIndicator);
    }

    public void Close()
    {
        closeTutorialAction?.Invoke();
    }

}

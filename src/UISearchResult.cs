/*
 * One row in a search list. Setup copies a Data value into the row's widgets: the name text, the
 * click listener, the image loader, and a delete button shown only when canDelete is set. The row
 * also remembers CanDelete. The delete button passes this row to data.onDelete, so handlers can
 * release it. SaveData is the JsonUtility-serializable form of a stored history entry.
 */
using System;
using UnityEngine;

public class UISearchResult : MonoBehaviour
{
    [SerializeField]
    ButtonManager button;

    [SerializeField]
    UIAssetLoading storyImage;

    [SerializeField]
    UITextTMP storyNameText;

    [SerializeField]
    ButtonManager deleteBtn;

    public bool CanDelete { get; private set; }

    public void Setup(Data data)
    {
        CanDelete = data.canDelete;

        if (storyNameText)
        {
            storyNameText.SetMessage(data.name);
        }

        if (button)
        {
            button.AddAndReplaceListener(data.onClick, false);
        }
        
        if (storyImage)
        {
            storyImage.LoadImage(data.loadImage);
        }
        
        if (deleteBtn)
        {
            deleteBtn.AddAndReplaceListener(() => data.onDelete?.Invoke(this));
            deleteBtn.gameObject.SetActive(data.canDelete);
        }
    }

    public struct Data
    {
        public Action<Action<Sprite>> loadImage;
        public string name;
        public bool canDelete;
        public Action onClick;
        public Action<UISearchResult> onDelete;
    }

    [Serializable]
    public struct SaveData
    {
        public string name;
        public string image;
        public int id;
    }
}

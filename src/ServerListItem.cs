/*
 * One row of a string list, showing the value it is given in its text field.
 */
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.UI;

public class ServerListItem : MonoBehaviour, UIListBaseItem<string>
{
    [SerializeField]
    Text textServerName;

    public void UpdateData(string value)
    {
        textServerName.text = value;
    }

}

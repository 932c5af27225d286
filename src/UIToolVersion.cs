/*
 * Shows a version string on a UIText after a "v " prefix; nothing happens if the text reference is
 * unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToolVersion : MonoBehaviour
{
    [SerializeField]
    private UIText _versionText;

    /// <summary>
    /// ตั้งค่าข้อความ Version โดยใช้ UIText
    /// </summary>
    /// <param name="version">ข้อความที่ต้องการใช้</param>
    public void SetVersionText(string version)
    {
        if (_versionText != null)
        {
            _versionText.text = "v " + version;
        }
    }
}

/*
 * Fills the attached Text once at start, adding server details only for some server selections.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildReference : MonoBehaviour
{
	void Start ()
	{
		Text t = this.GetComponent<Text>();
		if (t == null) return;

		// An unset key reads as 0, so by default the detailed line with server, version and build
		// reference is shown.
		var serverSelected = PlayerPrefs.GetInt("SERVER_SELECT");
		// Selections of 3 or higher show only Application.version.
		if(serverSelected < 3) 
		{
			t.text = string.Format("server = {0}\n{1} ({2})", serverSelected, Application.version, BuildInfo.BuildReference );
		}
		else
		{
			t.text = Application.version;
		}
	}
}

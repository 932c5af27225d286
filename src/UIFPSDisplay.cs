/*
 * Draws a frame-time readout near the bottom-left of the screen while Show(true) is in effect. The
 * object persists across scene loads.
 */
using UnityEngine;

public class UIFPSDisplay : MonoBehaviour
{
	Rect rect = new Rect(0, 0, 200, 50);
	GUIStyle style = new GUIStyle();
	private bool isShowed;

	float deltaTime = 0.0f;

	public static UIFPSDisplay instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	// Start is called before the first frame update
	void Start()
	{
		DontDestroyOnLoad(gameObject);
		this.style.alignment = TextAnchor.UpperLeft;
		this.style.fontSize = (int)(24);
		this.style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
	}

	// Update is called once per frame
	void Update()
	{
		// This is an exponential average with weight 0.1; for example, an average of 0.016 and a
		// new frame of 0.026 gives 0.017.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
	}

	private void OnGUI()
	{
		if (!isShowed)
		{
			return;
		}
		float msec = deltaTime * 1000.0f;
		// The ms figure uses the smoothed average, while fps comes from the current frame alone.
		int fps = (int)(1.0f / Time.unscaledDeltaTime);
		string text = string.Format("{0:0.0} ms ({1:0} fps)", msec, fps);
		GUI.Label(new Rect(10.0f, Screen.height - 50 - 60, 200.0f, 50.0f), text, style);
	}

	public void Show(bool value = true)
	{
		isShowed = value;
	}
}

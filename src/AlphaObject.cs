/*
 * Maps an input alpha linearly into the range from _Min to _Max (0.5 with 0.2 and 1 gives 0.6) and
 * writes it to any Image and Text here, keeping RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaObject : MonoBehaviour {

	[SerializeField]
	private float _Min;

	[SerializeField]
	private float _Max = 1f;

	public void BCAlphaObjectUpdate(float alpha)
	{
		var offset = _Max - _Min;
		var value = _Min + alpha * offset;
		var image = GetComponent<Image>();
		if ( image != null )
		{
			image.color = new Color( image.color.r, image.color.g, image.color.b, value );
		}

		var text = GetComponent<Text>();
		if (text != null)
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, value);
		}
	}
}

/*
 * At Start, moves a Text's anchored x according to its alignment and preferred width; y is kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class CenteredUIElement : MonoBehaviour
{
	public float border;

	private void Start()
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		Text label = GetComponent<Text>();
		if (rectTransform && label)
		{
			float halfWidth = label.preferredWidth * 0.5f;
			float x = 0f;
			// Example: preferred width 200 and border 10 give x = -90 for left alignment, 110 for
			// right, and 0 for centered text.
			if (label.alignment == TextAnchor.LowerLeft || label.alignment == TextAnchor.MiddleLeft || label.alignment == TextAnchor.UpperLeft)
			{
				x = 0f - halfWidth + border;
			}
			else if (label.alignment == TextAnchor.LowerRight || label.alignment == TextAnchor.MiddleRight || label.alignment == TextAnchor.UpperRight)
			{
				x = halfWidth + border;
			}
			label.rectTransform.anchoredPosition = new Vector2(x, label.rectTransform.anchoredPosition.y);
		}
	}
}

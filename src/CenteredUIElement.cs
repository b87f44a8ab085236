using UnityEngine;
using UnityEngine.UI;

public class CenteredUIElement : MonoBehaviour
{
	public float border;

	private void Start()
	{
		RectTransform component = GetComponent<RectTransform>();
		Text text = GetComponent<Text>();
		if ((bool)component && (bool)text)
		{
			float num = text.preferredWidth * 0.5f;
			float x = 0f;
			if (text.alignment == TextAnchor.LowerLeft || text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.UpperLeft)
			{
				x = 0f - num + border;
			}
			else if (text.alignment == TextAnchor.LowerRight || text.alignment == TextAnchor.MiddleRight || text.alignment == TextAnchor.UpperRight)
			{
				x = num + border;
			}
			text.rectTransform.anchoredPosition = new Vector2(x, text.rectTransform.anchoredPosition.y);
		}
	}
}

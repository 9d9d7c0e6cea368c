/*
 * Draws two boxes in the given rects using the skin's custom vertical scroll bar and thumb styles,
 * so both can be previewed.
 */
using UnityEngine;

public class GUITooltipTestGUI : MonoBehaviour
{
	public GUISkin skin;
	public Rect rect;
	public Rect rect2;
	
	private void OnGUI()
	{
		GUIStyle verticleScrollbar = skin.GetStyle("Custom Verticle Scroll Bar");
		GUI.Box(rect, string.Empty, verticleScrollbar);
		
		GUIStyle verticleThumb = skin.GetStyle("Custom Verticle Scroll Bar Thumb");
		GUI.Box(rect2, string.Empty, verticleThumb);
	}
}

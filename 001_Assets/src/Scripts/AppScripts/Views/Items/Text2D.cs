/*
 * Wraps the required TextMesh. Position is the local x and y, and the size comes from the
 * renderer's world-space bounds, so it follows the current text. Visible switches only the
 * renderer, and the object stays active.
 */
using UnityEngine;

// A text label over a TextMesh, laid out like the other 2D display objects.
[RequireComponent(typeof(TextMesh))]
public class Text2D : MonoBehaviour
{
	public TextMesh Text
	{
		// Looks the TextMesh up on each access; RequireComponent keeps one on the object.
		get { return GetComponent<TextMesh>(); }
	}

	public string Label
	{
		get { return Text.text; }
		set { Text.text = value; }
	}

	public Transform Transform
	{
		get { return transform; }
	}

	public float X
	{
		get { return Transform.localPosition.x; }
		set { Vector3 v = Transform.localPosition; v.x = value; Transform.localPosition = v; }
	}

	public float Y
	{
		get { return Transform.localPosition.y; }
		set { Vector3 v = Transform.localPosition; v.y = value; Transform.localPosition = v; }
	}

	public float Width
	{
		get { return Text.renderer.bounds.size.x; }
	}

	public float Height
	{
		get { return Text.renderer.bounds.size.y; }
	}

	public bool Visible
	{
		get { return Text.renderer.enabled; }
		set { Text.renderer.enabled = value; }
	}
}

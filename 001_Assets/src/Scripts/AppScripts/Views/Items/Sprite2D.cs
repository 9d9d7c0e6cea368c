using UnityEngine;

// A sprite that is laid out like the other 2D display objects: X and Y are its local position, Width and Height its
// size; Visible shows or hides it (GameState re-enables only the visible ones).
public class Sprite2D : PackedSprite, IDisplayObject2D
{
	private bool mVisible = true;

	// A sprite made disabled starts hidden.
	protected virtual void Awake()
	{
		mVisible = enabled;
	}

	public Transform Transform
	{
		get { return transform; }
	}

	public GameObject GameObject
	{
		get { return gameObject; }
	}

	#region IDisplayObject2D implementation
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
	public bool CanSetWidth
	{
		get { return true; }
	}
	public float Width
	{
		get { return width; }
		set { width = value; }
	}
	public bool CanSetHeight
	{
		get { return true; }
	}
	public float Height
	{
		get { return height; }
		set { height = value; }
	}
	public virtual bool Visible
	{
		get { return mVisible; }
		set { mVisible = value; enabled = value; Hide(!value); }
	}
	public void Layout(int width, int height)
	{
		Width = width;
		Height = height;
	}
	#endregion
}

// The animations of a two-state sprite (a toggle, a highlighted row), by index.
public enum ButtonAnimAction
{
	HIGHLIGHT,
	UNHIGHLIGHT,
}

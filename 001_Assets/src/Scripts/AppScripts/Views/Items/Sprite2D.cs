using UnityEngine;

// A 2D sprite; Visible is whether it is meant to show (GameState re-enables only the visible ones).
public class Sprite2D : MonoBehaviour
{
	private bool mVisible = true;

	public virtual bool Visible
	{
		get { return mVisible; }
		set { mVisible = value; enabled = value; }
	}
}

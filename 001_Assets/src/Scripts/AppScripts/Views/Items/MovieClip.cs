/*
 * Touch button that can serve as a 2D display object. Awake falls back to the main camera when
 * none is assigned, and X and Y each move only one local axis. Width and Height are fixed at 0 and
 * cannot be set, so Layout changes nothing unless a subclass overrides them, and Visible toggles
 * the whole GameObject tree.
 */
using UnityEngine;

public class MovieClip : TouchButton, IDisplayObject2D {

	public Camera renderCamera;

	protected override void Awake ()
	{
		base.Awake();

		if ( renderCamera == null )
		{
			renderCamera = Camera.main;
		}
	}

	//*****************
	//	Interface
	//*****************
	#region IDisplayObject2D implementation
	public virtual float X {
		get { return Transform.localPosition.x; }
		set {	Vector3 v = Transform.localPosition; v.x = value; Transform.localPosition = v;	}
	}
	public virtual float Y {
		get { return Transform.localPosition.y; }
		set {	Vector3 v = Transform.localPosition; v.y = value; Transform.localPosition = v;	}
	}

	public virtual bool CanSetWidth {
		get { return false; }
	}
	public virtual float Width {
		get { return 0; }
		set { }
	}
	public virtual bool CanSetHeight {
		get { return false; }
	}
	public virtual float Height {
		get { return 0; }
		set { }
	}
	public virtual bool Visible {
		get { return GameObject.active; }
		set { GameObject.SetActiveRecursively(value); }
	}
	public virtual void Layout (int width, int height)
	{
		if ( CanSetWidth ) Width = width;
		if ( CanSetHeight ) Height = height;
	}
	#endregion
}

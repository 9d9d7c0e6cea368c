using UnityEngine;

// A button drawn by its sprite: its touch bounds follow the sprite's place and size, and the sprite highlights
// while it is pressed.
[RequireComponent(typeof(Sprite2D))]
public class Sprite2DButton : MovieClip
{
	private Sprite2D mSprite;

	public Sprite2D Sprite
	{
		get { return mSprite; }
		private set { mSprite = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		Sprite = GetComponent<Sprite2D>();
		AddEventListener(ButtonEventTypes.DOWN, OnButtonPressed);
		AddEventListener(ButtonEventTypes.UP, OnButtonReleased);
		ConfigureTouchBound();
	}

	// Removes the highlight on press, for buttons that animate their sprite themselves.
	public void RemoveButtonListeners()
	{
		RemoveEventListener(ButtonEventTypes.DOWN, OnButtonPressed);
		RemoveEventListener(ButtonEventTypes.UP, OnButtonReleased);
	}

	private void OnButtonPressed(TEvent evt)
	{
		Sprite.PlayAnim((int)ButtonAnimAction.HIGHLIGHT);
	}

	private void OnButtonReleased(TEvent evt)
	{
		Sprite.PlayAnim((int)ButtonAnimAction.UNHIGHLIGHT);
	}

	public override float X
	{
		set { base.X = value; ConfigureTouchBound(); }
	}

	public override float Y
	{
		set { base.Y = value; ConfigureTouchBound(); }
	}

	public override bool CanSetWidth
	{
		get { return true; }
	}

	public override float Width
	{
		get { return Sprite.Width; }
		set { Sprite.Width = value; ConfigureTouchBound(); }
	}

	public override float Height
	{
		get { return Sprite.Height; }
	}

	// Touch bounds are in screen pixels from the top left; the sprite's position is from the screen's centre, y up.
	private void ConfigureTouchBound()
	{
		Vector3 centre = Transform.position + Sprite.offset;
		TouchBounds = new Rect(Screen.width / 2f + centre.x - Width / 2f, Screen.height / 2f - centre.y - Height / 2f, Width, Height);
	}
}

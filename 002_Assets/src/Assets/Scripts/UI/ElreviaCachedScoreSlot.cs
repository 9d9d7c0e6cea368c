using UnityEngine;
using System;

/// <summary>
/// Background is taken from this required Sprite2D in Awake. Transform, X, Y, Width, Height and
/// Visible all read through it, so none of them may be used before Awake has run.
/// </summary>
[RequireComponent(typeof(Sprite2D))]
public class ElreviaCachedScoreSlot : MonoBehaviour, IDisplayObject2D
{
	public Text2D m_Score;
	public Text2D m_Challenge;
	public Text2D m_Expire;
	
	public Text2D Score { get { return m_Score; } }
	public Text2D Challenge { get { return m_Challenge; } }
	public Text2D Expire { get { return m_Expire; } }
	
	protected Sprite2D Background { get; set; }
	
	
	/// <summary>
	/// Returns this instance's transform.
	/// </summary>
	/// <value>The transform.</value>
	public Transform Transform
	{
		get { return Background.Transform; }
	}
	
	/// <summary>
	/// Validates that this control has references to its child Text2D objects.
	/// </summary>
	protected void Awake()
	{
		// Each missing child reference throws here, before Background is assigned, so a slot that
		// fails this check has no background.
		if (Score == null) 
		{
			throw new InvalidOperationException("Unable to create a "+GetType().Name+". It is missing a reference to it's child Text2D used for it's Score.");
		}
		
		if (Challenge == null) 
		{
			throw new InvalidOperationException("Unable to create a "+GetType().Name+". It is missing a reference to it's child Text2D used for it's Challenge.");
		}
		
		if (Expire == null) 
		{
			throw new InvalidOperationException("Unable to create a "+GetType().Name+". It is missing a reference to it's child Text2D used for it's Expire.");
		}
		
		Background = GetComponent<Sprite2D>();
	}
	
	/// <summary>
	/// Gets or sets the X position of this instance.
	/// </summary>
	/// <value>The X position.</value>
	public virtual float X
	{
		get{ return Background.Transform.localPosition.x; }
		set
		{ 
			Vector3 position = Background.Transform.localPosition;
			position.x = value;
			Background.Transform.localPosition = position;
		}
	}
	
	/// <summary>
	/// Gets or sets the Y position of this instance.
	/// </summary>
	/// <value>The Y position.</value>
	public virtual float Y
	{
		get{ return Background.Transform.localPosition.y; }
		set
		{ 
			Vector3 position = Background.Transform.localPosition;
			position.y = value;
			Background.Transform.localPosition = position;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="ElreviaCachedScoreSlot"/> can set its width.
	/// </summary>
	/// <value><c>true</c> if can set width; otherwise, <c>false</c>.</value>
	public bool CanSetWidth
	{
		get { return false; }
	}

	/// <summary>
	/// Gets or sets the width of this instance.
	/// </summary>
	/// <value>The width.</value>
	public float Width
	{
		get { return Background.Width; }
		// Size follows the background sprite. Check CanSetWidth before assigning, since this
		// setter always throws.
		set { throw new NotSupportedException(); }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="ElreviaCachedScoreSlot"/> can set its height.
	/// </summary>
	/// <value><c>true</c> if can set height; otherwise, <c>false</c>.</value>
	public bool CanSetHeight
	{
		get { return false; }
	}

	/// <summary>
	/// Gets or sets the height of this instance.
	/// </summary>
	/// <value>The height.</value>
	public float Height
	{
		get { return Background.Height; }
		set { throw new NotSupportedException(); }
	}

	
	/// <summary>
	/// Holds only the last value set and starts false whatever the object's active state is. It is
	/// never read back from the object.
	/// </summary>
	private bool mVisible;
	/// <summary>
	/// Gets or sets a value indicating whether this ElreviaCachedScoreSlot is visible.
	/// </summary>
	/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
	public bool Visible
	{
		get { return mVisible; }
		set
		{
			mVisible = value;
			Background.GameObject.active = value;
		}
	}
	
	/// <summary>
	/// Layout specified width and height.
	/// </summary>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	public void Layout(int width, int height)
	{
		// Always throws, because the slot's layout is fixed by its sprite and child texts.
		throw new NotSupportedException();
	}
	
}

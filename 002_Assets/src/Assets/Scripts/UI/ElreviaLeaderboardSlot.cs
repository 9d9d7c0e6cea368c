using UnityEngine;
using System;

/// <summary>
/// Background is read from this required Sprite2D in Awake. Transform, X, Y, Width, Height, Visible
/// and Highlight all go through it and fail if used before Awake.
/// </summary>
[RequireComponent(typeof(Sprite2D))]
public class ElreviaLeaderboardSlot : MonoBehaviour, IDisplayObject2D
{
	public Sprite2D divider;//the divider between the set of 3 items.
	public Text2D playerRank;//the placement indicator. 
	public Text2D playerName;//the player's name. 
	public Text2D playerScore;//the player's score.
	
	
	/// <summary>
	/// Gets or sets the player name label.
	/// </summary>
	/// <value>The player name label.</value>
	public string NameLabel
	{
		// The label properties write straight into the child Text2D objects, which Awake requires
		// to be assigned.
		get { return PlayerName.Text.text; }
		set { PlayerName.Text.text = value; }
	}
	
	/// <summary>
	/// Gets or sets the player rank label.
	/// </summary>
	/// <value>The player rank label.</value>
	public string RankLabel
	{
		get { return PlayerRank.Text.text; }
		set { PlayerRank.Text.text = value; }
	}
	
	/// <summary>
	/// Gets or sets the player score label.
	/// </summary>
	/// <value>The player score label.</value>
	public string ScoreLabel
	{
		get { return PlayerScore.Text.text; }
		set { PlayerScore.Text.text = value; }
	}
	
	/// <summary>
	/// Protected wrappers over the serialized fields, so a subclass can swap a child. Awake checks
	/// the values these return.
	/// </summary>
	protected Sprite2D Divider { get { return divider; } set { divider = value; } }
	protected Text2D PlayerRank { get { return playerRank; } set { playerRank = value; } }
	protected Text2D PlayerName { get { return playerName; } set { playerName = value; } }
	protected Text2D PlayerScore { get { return playerScore; } set { playerScore = value; } }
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
	/// Validates that this control has references to its child objects.
	/// </summary>
	protected void Awake()
	{
		// Checks run in the order name, rank, score, divider. The first missing one throws before
		// Background is assigned.
		if (PlayerName == null) 
		{
			throw new InvalidOperationException("Unable to create a "+GetType().Name+". It is missing a reference to it's child Text2D used for it's PlayerName.");
		}
		
		if (PlayerRank == null) 
		{
			throw new InvalidOperationException("Unable to create a "+GetType().Name+". It is missing a reference to it's child Text2D used for it's PlayerRank.");
		}
		
		if (PlayerScore == null) 
		{
			throw new InvalidOperationException("Unable to create a "+GetType().Name+". It is missing a reference to it's child Text2D used for it's PlayerScore.");
		}
		
		if(Divider == null) 
		{
			throw new InvalidOperationException("Unable to create a "+GetType().Name+". It is missing a reference to it's child Sprite2D used for it's divider.");
		}
		
		Background = GetComponent<Sprite2D>();
	}
	
	/// <summary>
	/// Sets the highlight of this slot.
	/// </summary>
	/// <param name="highlight">If set to <c>true</c> highlight.</param>
	public void Highlight(bool highlight)
	{
		// The background sprite must have animations at the HIGHLIGHT and UNHIGHLIGHT indices,
		// since those ButtonAnimAction values are passed as animation numbers.
		if (highlight == true) {
			Background.PlayAnim((int) ButtonAnimAction.HIGHLIGHT);
		} else {
			Background.PlayAnim((int) ButtonAnimAction.UNHIGHLIGHT);
		}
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
	/// Gets a value indicating whether this <see cref="ElreviaLeaderboardSlot"/> can set its width.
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
		// Size follows the background sprite. Callers check CanSetWidth, since this setter always
		// throws.
		set { throw new NotSupportedException(); }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="ElreviaLeaderboardSlot"/> can set its height.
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
	/// Holds only the last value set and starts false. It is not read back from the background's
	/// active state.
	/// </summary>
	private bool mVisible;
	/// <summary>
	/// Gets or sets a value indicating whether this ElreviaLeaderboardSlot is visible.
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
		// Always throws, because the slot's layout is fixed by its sprite and children.
		throw new NotSupportedException();
	}
}

using UnityEngine;

public class ElreviaToggle : Sprite2DButton {
	
	public Text2D leftText;
	public Text2D rightText;
	
	private Text2D LeftText { get { return leftText; } set { leftText = value; } }
	private Text2D RightText { get { return rightText; } set { rightText = value; } }
	
	private bool mToggled;
	public bool IsToggled {
		get { return mToggled; } 
		set {
			mToggled = value;
			
			// The sprite is enabled before playing, so the state change shows even if it had been
			// disabled.
			Sprite.enabled = true;
			
			// Toggled on plays the UNHIGHLIGHT animation and toggled off plays HIGHLIGHT.
			if (value)
				Sprite.PlayAnim((int)ButtonAnimAction.UNHIGHLIGHT);
			else
				Sprite.PlayAnim((int)ButtonAnimAction.HIGHLIGHT);
		}
	}

    /// <summary>
    /// Gets or sets the right label.
    /// </summary>
    /// <value>The right label.</value>
    public string RightLabel
	{
        get { return RightText.Text.text; }
        set { RightText.Text.text = value; }
    }
	
	public string LeftLabel
	{
        get { return LeftText.Text.text; }
        set { LeftText.Text.text = value; }
    }
	
	/// <summary>
	/// Initializes this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// Activation then flips IsToggled through OnToggle instead of running the base button's
		// own listeners.
		RemoveButtonListeners();
		AddToggleListeners();
	}

    /// <summary>
	/// Adds the toggle listeners.
	/// </summary>
	public void AddToggleListeners()
	{
		this.AddEventListener(ButtonEventTypes.ACTIVATED, OnToggle);
	}

    /// <summary>
	/// Removes the toggle listeners.
	/// </summary>
	public void RemoveToggleListeners()
	{
		this.RemoveEventListener(ButtonEventTypes.ACTIVATED, OnToggle);
	}
	
	/// <summary>
	/// Toggle this object.
	/// </summary>
	public void Toggle() {
		IsToggled = !IsToggled;
	}
	
	private void OnToggle(TEvent evt) {
		Toggle();
	}
}

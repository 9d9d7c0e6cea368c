/*
 * Builds a labelled on/off row. Awake instantiates hidden label and toggle children. Configure
 * places the label against the left screen edge and the toggle against the right. The touch
 * rectangle is recomputed whenever the row is configured or its X or Y changes. Visible shows or
 * hides both children together, and IsToggled is forwarded to the toggle.
 */
using UnityEngine;

public class SDCCheatToggle : MovieClip {
    #region Editor Parameters
	public Text2D labelPrefab;
	public ElreviaToggle togglePrefab;
    #endregion Editor Parameters

	#region Private Members
	private Text2D mLabel;
	private ElreviaToggle mToggle;
	#endregion

    #region Properties
    private Text2D LabelPrefab {
		get {
			return labelPrefab;
		}
	}
	
	private ElreviaToggle TogglePrefab {
		get {
			return togglePrefab;
		}
	}

    public Text2D Label {
		get {
			return mLabel;
		}
        private set {
			mLabel = value;
		}
	}
	
	private ElreviaToggle ToggleControl {
		get {
			return mToggle;
		}
		set {
			mToggle = value;
		}
	}
	
	public bool IsToggled {
		get {
			return ToggleControl.IsToggled;
		}
		set {
			ToggleControl.IsToggled = value;
		}
	}
	#endregion Properties

	protected override void Awake() {
		base.Awake();
		
		Label = Instantiate(LabelPrefab) as Text2D;
		Label.name = "label";
		Label.Transform.parent = Transform;
		Label.Visible = false;
		
		ToggleControl = Instantiate(TogglePrefab) as ElreviaToggle;
		ToggleControl.name = "toggle";
		ToggleControl.Transform.parent = Transform;
		ToggleControl.Visible = false;
		
		ToggleControl.LeftLabel = "On";
		ToggleControl.RightLabel = "Off";
	}

    #region Public Methods
    public void Configure(string label) {
        Label.Label = label;
        
        // Fix dynamic content
        float remainingSpace = (float)Screen.width - 40;
        Label.Text.anchor = TextAnchor.MiddleLeft;
        Label.X = (float)(-Screen.width / 2 + 20);
        ToggleControl.Width = remainingSpace / 3.0f;
        ToggleControl.X = (Screen.width / 2 - 20) - ToggleControl.Width / 2.0f;

        // Fix touch bounds
        ConfigureTouchBounds();
    }
	
	public void Toggle() {
		IsToggled = !IsToggled;
	}
	#endregion Public Methods
	
	private void ConfigureTouchBounds() {
		Rect bounds = new Rect();
		bounds.width = Width;
		bounds.height = Height;
		// Converts centre-origin positions into a screen rect with the origin at the top-left. Y
		// is subtracted because screen y grows downward.
		bounds.y = (Screen.height - Height) / 2.0f - Transform.position.y;
        bounds.x = (Screen.width / 2) + Transform.position.x - Width / 2.0f;
		TouchBounds = bounds;
	}
	
	public override float X {
		set {
			base.X = value;
			ConfigureTouchBounds();
		}
	}
	
	public override float Y {
		set {
			base.Y = value;
			ConfigureTouchBounds();
		}
	}
	
	public override float Width {
		get {
            // Measures from the label's left edge to the toggle's right edge, treating each X as a
            // centre.
            return (ToggleControl.X + ToggleControl.Width / 2) - (Label.X - Label.Width / 2);
		}
	}
	
	public override float Height {
		get {
			return Mathf.Max(ToggleControl.Height, Label.Height);
		}
	}
	
	public override bool Visible {
		get {
			// Reading Visible checks only the label's renderer, while setting it changes both
			// children.
			return Label.renderer.enabled;
		}
		set {
			Label.renderer.enabled = value;
            ToggleControl.Visible = value;
		}
	}
}

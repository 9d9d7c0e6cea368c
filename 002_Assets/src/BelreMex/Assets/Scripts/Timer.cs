/*
 * Shows a countdown as minutes and seconds in a TextMesh. Once the time falls to the alert
 * threshold, it pulses a PackedSprite between white and red. LoadConfig reads the alert threshold
 * and flash speed and subscribes to timer SET events. Each SET value goes through the Time setter,
 * which formats the text and raises the alarm. Update drives the flash each frame while the
 * component is enabled. PAUSE, UNPAUSE and button ACTIVATED events switch the component off or on,
 * which stops or resumes the flash.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Timer.cs
/// DESC: A countdown timer display. Its time is set through a timer SET event and it flashes once the alert time is reached.
/// </summary>
public class Timer : DisplayElement
{
	#region -------- C O N S T A N T S --------

	private static readonly string XML_NODE_ALERT = "alert";
	private static readonly string XML_NODE_SPEED = "speed";
	#endregion
	
	#region -------- F I E L D S --------
	public TextMesh timerText;
	public PackedSprite timerRedAlert;
	private float mAlertSpeed;
    private int mTime;
    private int mAlert;
    private bool mAlarm;
	
	public Sprite2D background;
	#endregion

	#region -------- P R I V A T E   F I E L D S --------

	/// <summary>
	/// Text that updates with time
	/// </summary>
	private TextMesh TimerText
	{
		get { return this.timerText; }
		set { this.timerText = value; }
	}
	
	public PackedSprite TimerRedAlert
	{
		get { return this.timerRedAlert; }
		set { this.timerRedAlert = value; }
	}

	private float AlertSpeed
	{
		get { return this.mAlertSpeed; }
		set { this.mAlertSpeed = value; }
	}

	/// <summary>
	/// Negative values are clamped to 0 and seconds are zero-padded, so 125 shows "2:05" and 9
	/// shows "0:09". The alarm turns on when Time is at or below Alert, and this setter never turns
	/// it off.
	/// </summary>
	private int Time
	{
		get { return this.mTime; }
		set
		{
			if(value < 0)
			{
				value = 0;
			}
			
			this.mTime = value;
			int minutes = value / 60;
			int seconds = value % 60;
			this.TimerText.text = minutes + ":" + ((seconds < 10)? "0":string.Empty)+ seconds;
			if(Time <= Alert){Alarm = true;}
		}
	}
	
	private int Alert
	{
		get { return this.mAlert; }
		set { this.mAlert = value; }
	}
	
	private bool Alarm
	{
		get { return this.mAlarm; }
		set { this.mAlarm = value; }
	}
	
	
	private Sprite2D Background
	{
		get { return this.background; }
		set { this.background = value; }
	}
	#endregion
	
	#region -------- M E T H O D S --------
	
	protected override void Awake()
    {
		if (this.TimerText == null)
		{
			throw new System.InvalidOperationException("Unable to create a " + this.GetType().Name + ", it requires serialized links to one NumberDisplay objects.");
		}
		
		if (this.TimerRedAlert == null)
		{
			throw new System.InvalidOperationException("Unable to create a " + this.GetType().Name + ", it requires serialized links to one PackedSprite objects.");
		}

		base.Awake();
        
		// Alert is still 0 here, so this line turns the alarm on. The Alarm = false two lines down
		// is needed to undo that.
		this.Time = 0;
		// -1 keeps the alarm off until configured, because the clamped Time can never be at or
		// below it.
		this.Alert = -1;
		this.Alarm = false;
		this.AlertSpeed = 1.0f;
		TimerText.renderer.material.SetColor("_Color", Color.white);
		// subscribe to local events
		this.AddEventListener(ButtonEventTypes.ACTIVATED, this.OnPause);
		this.AddEventListener(TimerEventTypes.PAUSE,this.OnTimerPause);
		this.AddEventListener(TimerEventTypes.UNPAUSE,this.OnTimerUnPause);
    }

	/// <summary>
	/// These flags hold the flash phase, starting in the fade-to-red half. After the first switch,
	/// exactly one of them is true.
	/// </summary>
	bool GoRed = true;
	bool GoWhite;
	
	Color flashColor = Color.white;
	
	/// <summary>
	/// The sprite colour is applied before the new step is computed, so the threshold checks read
	/// the previous frame's colour. Red is never changed, so lowering green and blue turns the
	/// sprite red. Each step moves green and blue toward the target by AlertSpeed*7*deltaTime of
	/// the remaining gap, about 0.117 at speed 1 and 60 frames per second. When the alarm is off,
	/// the last colour stays.
	/// </summary>
	protected void Update()
	{
		TimerRedAlert.SetColor(flashColor);
		if(Alarm){
		    if(GoRed){
				flashColor.g = Mathf.Lerp(flashColor.g,0f,AlertSpeed*(7f*UnityEngine.Time.deltaTime));
				flashColor.b = Mathf.Lerp(flashColor.b,0f,AlertSpeed*(7f*UnityEngine.Time.deltaTime));
			    if(TimerRedAlert.color.g < 0.05f)
				{
					GoWhite = true;
					GoRed = false;
				}	
			}
			if(GoWhite){
				flashColor.g = Mathf.Lerp(flashColor.g,1f,AlertSpeed*(7f*UnityEngine.Time.deltaTime));
				flashColor.b = Mathf.Lerp(flashColor.b,1f,AlertSpeed*(7f*UnityEngine.Time.deltaTime));
				if(TimerRedAlert.color.g > 0.9f)
				{
					GoWhite = false;
					GoRed = true;
				}	
			}
		}
	}
	
	/// <summary>
	/// The background is registered and shown. The red alert sprite is registered and made visible
	/// through Hide(false).
	/// </summary>
	public override IEnumerator SetSpriteManager(System.Collections.Generic.Dictionary<string, SpriteManager> managers)
	{
		if (managers.ContainsKey(this.Background.tag))
		{
			this.Background.enabled = true;
			managers[this.Background.tag].AddSprite(this.Background);
			Background.Visible = true;
		}
		
		if (managers.ContainsKey(this.TimerRedAlert.tag))
		{
			this.TimerRedAlert.enabled = true;
			managers[this.TimerRedAlert.tag].AddSprite(this.TimerRedAlert);
			this.TimerRedAlert.Hide(false);
		}
		
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.SetSpriteManager(managers));
	}
	
	/// <summary>
	/// Only the first "alert" and "speed" elements are read. A missing or unparsable value keeps
	/// the Awake defaults of -1 and 1.0. The SET listener is attached before the base configuration
	/// loads.
	/// </summary>
	public override System.Collections.IEnumerator LoadConfig(XmlNode node)
    {
		if (node == null)
		{
			throw new System.InvalidOperationException("Xml node cannot be null.");
		}
		
		if (node == null || node.NodeType != XmlNodeType.Element)
		{
			throw new System.Xml.XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
		}
		
		if (!node.HasChildNodes)
		{
			throw new System.Xml.XmlException("Unable to finx exspected child nodes in node \"" + node.Name + "\".");
		}
		
		XmlElement ne = node as XmlElement;
		
		XmlNodeList nl = ne.GetElementsByTagName(Timer.XML_NODE_ALERT);
		
		int result;
		if (nl.Count > 0 && int.TryParse(nl[0].InnerText, out result))
		{
			this.Alert = result;
		}
		
		nl = ne.GetElementsByTagName(Timer.XML_NODE_SPEED);
		
		float speed;
		if (nl.Count > 0 && float.TryParse(nl[0].InnerText, out speed))
		{
			this.mAlertSpeed = speed;
		}
		
		this.AddEventListener(TimerEventTypes.SET, new EventListenerCallback(this.OnTimerSet));
		
		yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(base.LoadConfig(node));
	}
	#endregion

	#region -------- S I Z I N G   V A R I A B L E S --------
	
	public override float X
	{
		set
		{
			base.X = value;
			
			this.UpdateTouchBounds();
		}
	}
		
	public override float Y
	{
		set
		{
			base.Y = value;
			
			this.UpdateTouchBounds();
		}
	}
	
	/// <summary>
	/// Width and height can be set only when the background allows it. Otherwise the setters do
	/// nothing.
	/// </summary>
	public override bool CanSetWidth { get { return Background.CanSetWidth; } }

	public override float Width
	{
		get
		{
			return this.Background.width;
		}
	
		set 
		{
			if (this.CanSetWidth)
			{
				this.Background.width = value;
				
				this.UpdateTouchBounds();
			}
		}
	}

	public override bool CanSetHeight {get { return Background.CanSetHeight;	}}

	
	public override float Height
	{
		get
		{
			return this.Background.height;
		}
	
		set 
		{
			if (this.CanSetHeight)
			{
				this.Background.height = value;
				
				this.UpdateTouchBounds();
			}
		}
	}
	#endregion
	#region -------- E V E N T   H A N D L I N G --------

	private void OnPause(TEvent e)
	{
		// Stops Update and asks the state machine to clear "PauseState" from "states.unity3d".
		this.enabled = false;
		this.DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, "states.unity3d", "PauseState"));
	}
	
	private void OnTimerPause(TEvent e)
	{
		this.enabled = false;
	}
	
	private void OnTimerUnPause(TEvent e)
	{
		this.enabled = true;
	}
	
	/// <summary>
	/// The event must be a TimerEvent, or the cast gives null and the next line throws.
	/// </summary>
	private void OnTimerSet(TEvent e)
	{
		TimerEvent te = e as TimerEvent;
		this.Time = te.Time;
	}
	
	private void DeactivateAlert(object o)
	{
		this.Alarm = false;
		UnityEngine.Debug.Log("IN DEACTIVATE");
	}

	#endregion

	#region -------- U P D A T I N G   P O S I T I O N   M E T H O D S --------
	
	/// <summary>
	/// Works from the screen centre and the raw world position, without camera projection, and
	/// subtracts y because screen y grows downward. Example: a 1024 by 768 screen, size 200 by 100
	/// and position (50, 20) give x 462 and y 314. Screen.width / 2 is integer division.
	/// </summary>
	private void UpdateTouchBounds()
    {
		Rect temp = new Rect();
		temp.width = this.Width;
		temp.height = this.Height;
		temp.y = (Screen.height - this.Height) / 2 - this.Transform.position.y;
		temp.x = Screen.width / 2 + this.Transform.position.x - this.Width / 2;
	
		this.TouchBounds = temp;
    }
	#endregion
}

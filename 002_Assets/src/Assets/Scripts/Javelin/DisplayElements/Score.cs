/*
 * A score display that takes absolute scores and score deltas as events and plays them back
 * gradually from two queues. Update shows at most one queued score per UpdateInterval and starts a
 * short pulse each time the score changes. It also dispatches at most one floating-text popup per
 * PopupInterval. LoadConfig sets the intervals and the increment and decrement pulse colours from
 * name/value param elements before running the base configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Score : DisplayElement
{
	#region Constants
	private static readonly string XML_NODE_PARAM       = "param";
	private static readonly string XML_ATTRIBUTE_NAME   = "name";
	private static readonly string XML_ATTRIBUTE_VALUE  = "value";
	#endregion
	
	#region Serialized Data
	public TextMesh scoreText;
	public Sprite2D background;
	#endregion
	
	#region Private Variables
    /// <summary>
    /// Both intervals are counted in the same units as Time.deltaTime. PopupInterval is never set
    /// in Awake and stays 0 without a popupinterval param, so queued popups are then dispatched one
    /// per frame.
    /// </summary>
    private float mPopupInterval;
    private float mUpdateInterval;
    private int   mIncrementColor;
    private int   mDecrementColor;
    
	/// <summary>
	/// Holds absolute scores from CHANGE events in arrival order; mLastUpdate counts down to the
	/// next dequeue.
	/// </summary>
	private Queue<int>  mUpdates;
    private float       mLastUpdate;
    
	private Queue<int>  mPopupQueue;
	private float       mLastPop;
	
	/// <summary>
	/// Counts down to zero each frame from 75% of UpdateInterval after each applied score;
	/// mPulseColor records whether that score rose or fell.
	/// </summary>
	private float       mPulse;
	private float       mPulseLenth;
	private int         mPulseColor;
	
	// ---------------------------------------------------------------------
	private int         mScore;
    #endregion
    
    #region Properities
    public TextMesh ScoreText { get { return scoreText; } set { scoreText = value; } }
    
    private float PopupInterval { get { return mPopupInterval; } set { mPopupInterval = value; } }
    private float UpdateInterval { get { return mUpdateInterval; } set { mUpdateInterval = value; } }
    private int IncrementColor { get { return mIncrementColor; } set { mIncrementColor = value; } }
    private int DecrementColor { get { return mDecrementColor; } set { mDecrementColor = value; } }
    private Queue<int> Updates { get { return mUpdates; } set { mUpdates = value; } }
    private float LastUpdate { get { return mLastUpdate; } set { mLastUpdate = value; } }
	private Queue<int> PopupQueue { get { return mPopupQueue; } set { mPopupQueue = value; } }
	private float LastPop { get { return mLastPop; } set { mLastPop = value; } }
	private float Pulse { get { return mPulse; } set { mPulse = value; } }
	private float PulseLenth { get { return mPulseLenth; } set { mPulseLenth = value; } }
	private int PulseColor { get { return mPulseColor; } set { mPulseColor = value; } }
    
    // ---------------------------------------------------------------------
    public int Current
    {
        get { return mScore; }
        private set 
        { 
            mScore = value;
            // The text mesh always mirrors the stored score as plain decimal digits.
            ScoreText.text = value + string.Empty;
        }
    }
    
    private Sprite2D Background { get { return background; } set { background = value; } }
	#endregion
	
	#region Unity API
	protected override void Awake ()
	{
	    // The text mesh is checked before base.Awake runs, so a missing link throws without any
	    // initialisation.
	    if (ScoreText == null)
		{
            throw new InvalidOperationException("Unable to create a " + this.GetType().Name + ", it requires serialized links to two NumberDisplay objects.");
        }
        
		base.Awake();
		
		// These defaults hold until LoadConfig overrides them; 0xffffff is used as a packed RGB
		// value.
		UpdateInterval = 100f;
		IncrementColor = 0xffffff;
		DecrementColor = 0xffffff;
		
		Updates = new Queue<int>();
		LastUpdate = 0;
		
		PopupQueue = new Queue<int>();
		LastPop = 0f;
		
		Pulse = 0;
		PulseLenth = 0;
		PulseColor = 0xffffff;
		
		// Current is set through its setter so the text shows 0 from the start.
		Current = 0;
		
		ScoreText.renderer.material.SetColor("_Color", Color.white);
		
		// Event handlers
		AddEventListener(ScoreEventTypes.CHANGE,    OnScoreChange);
		AddEventListener(ScoreEventTypes.POPUP,     OnScorePopup);
	}
	
	protected void Update()
	{	
	    // Pulse
	    // ---------------------------------------------------------------------
	    if (Pulse > 0)
	    {
	        // The pulse is clamped so it never goes below zero.
	        float newPulse = Pulse - Time.deltaTime;
	        
	        if (newPulse < 0) 
	        {
	            newPulse = 0;
	        }
	        Pulse = newPulse;
	    }
	    
	    
	    // Popps
	    // ---------------------------------------------------------------------
	    
	    if (PopupQueue.Count > 0)
	    {
	        LastPop -= Time.deltaTime;
	        
	        // LastPop starts at 0, so the first queued popup is dispatched on the next frame;
	        // later ones wait PopupInterval each.
	        if (LastPop <= 0f)
	        {
	            LastPop = PopupInterval;
            
	            int delta = PopupQueue.Dequeue();
	            // Positive deltas show green; zero and negative deltas show red.
	            string txt = delta + string.Empty;
	            
	            // Mod particlething
	            DispatchEvent(new FloatingTextEvent(txt, delta > 0 ? Color.green : Color.red, Transform.position, 1f, new Vector3(0, Screen.height / 8, 0)));
	        }
	    }
	    
	    // Display updates.
	    if (Updates.Count > 0)
	    {
	        LastUpdate -= Time.deltaTime;
	        // The first queued score appears immediately; each following one waits UpdateInterval.
	        // Example: with updateinterval 250 (0.25) and three queued scores, they show at about
	        // 0, 0.25 and 0.5 seconds.
	        if (LastUpdate <= 0)
	        {
	            LastUpdate = UpdateInterval;
	            int previous = Current;
	            Current = Updates.Dequeue();
	            
	            // Pulse
	            PulseColor = Current >= previous ? IncrementColor : DecrementColor;
	            PulseLenth = UpdateInterval * 0.75f;
	            Pulse = PulseLenth;
	        }
	    }
	}
	#endregion

	#region Public API
	public override IEnumerator LoadConfig(XmlNode node)
	{
	    // Only params with both name and value are read, and unknown names are ignored.
	    XmlElement element = node as XmlElement;
        //  PARAMETERS     ===============================================================
        
        XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
        if (parameters != null && parameters.Count > 0)
        {
            foreach (XmlNode nParam in parameters) 
            {
                XmlElement param = nParam as XmlElement;
                
                if (!param.HasAttribute(XML_ATTRIBUTE_NAME))
                {
                    continue;
                }
                
                if (!param.HasAttribute(XML_ATTRIBUTE_VALUE))
                {
                    continue;
                }
                    
                string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
                string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
                switch (name)
                {
                    
                    case "updateinterval" :
                        int updateinterval;
                        if (int.TryParse(value, out updateinterval))
                        {
                            // updateinterval is divided by 1000, so 250 becomes 0.25.
                            UpdateInterval = (updateinterval / 1000f);
                        }
                        break;

                    case "incrementcolor" :
                        int incrementcolor;
                        // The colour values are parsed as decimal integers, so a hex string such
                        // as "0xff00ff" fails TryParse and leaves the previous colour in place.
                        // The same rule applies to every param: an unparsable number keeps the old
                        // value.
                        if (int.TryParse(value, out incrementcolor))
                        {
                            IncrementColor = incrementcolor;
                        }
                        break;

                    case "decrementcolor" :
                        int decrementcolor;
                        if (int.TryParse(value, out decrementcolor))
                        {
                            DecrementColor = decrementcolor;
                        }
                        break;

                    case "popupinterval" :
                        int popupinterval;
                        if (int.TryParse(value, out popupinterval))
                        {
                            // popupinterval is stored as given, without the division applied to
                            // updateinterval.
                            PopupInterval = (popupinterval);
                        }
                        break;
                }

                // One frame is yielded for each param that has both attributes, including params
                // with unknown names.
                yield return new WaitForEndOfFrame();
            }
        }
        
	    yield return AssetLoader.Instance.StartCoroutine(base.LoadConfig(node));
	}

	public override IEnumerator SetSpriteManager (Dictionary<string, SpriteManager> managers)
	{
	    if (managers.ContainsKey(Background.tag))
		{
			Background.enabled = true;
			managers[Background.tag].AddSprite(Background);
			Background.Visible = true;
		}
		
		yield return AssetLoader.Instance.StartCoroutine(base.SetSpriteManager(managers));
	}
	#endregion

	#region Properties
	public override bool CanSetWidth
	{
		get { return Background.CanSetWidth; }
	}

	public override float Width
	{
		get { return background.width; }
		set 
		{
		    // The size changes only when the background sprite allows it; otherwise the assignment
		    // is ignored.
		    if (CanSetWidth)
		    {
			    Background.width = value;
	        }
		}
	}

	public override bool CanSetHeight
	{
		get { return Background.CanSetHeight; }
	}

	public override float Height
	{
		get { return background.height; }
		set 
		{
		    if (CanSetHeight)
		    {
			    Background.height = value;
	        }
		}
	}
	#endregion

	#region Protected API
	/// <summary>
	/// Score accepts no display properties and always reports failure.
	/// </summary>
	protected override bool SetDisplayElementProperty (string key, object value)
	{
		return false;
	}
	#endregion

	#region Private API
	private void OnScoreChange(TEvent e)
	{
	    ScoreEvent evt = e as ScoreEvent;
	    // Scores wait in the queue and are shown later by Update, not right away.
	    Updates.Enqueue(evt.Score);
	}
	
	private void OnScorePopup(TEvent e)
	{
	    ScoreEvent evt = e as ScoreEvent;
	    PopupQueue.Enqueue(evt.Delta);
	}
	#endregion
}

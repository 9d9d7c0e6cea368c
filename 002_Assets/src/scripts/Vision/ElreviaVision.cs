using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

/// <summary>
/// Vision of numbers is a visual boni given by receiving matches on certain reelsets.
/// This visual boni allow the player to see what cells contain numbers on the Elrevia Matrix.
/// </summary>
public class ElreviaVision : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    #region Constants

    /// <summary>
    /// Default color used to display text inside a MatrixTile while it is on vision.
    /// </summary>
    public static Color TEXT_COLOR = Color.white;
	
    /// <summary>
    /// Default color used to draw a glow behind a MatrixTile while it is on vision.
    /// </summary>
    public static Color GLOW_COLOR = Color.black;

    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";

    #endregion Constants

    #region Editor Parameters

    /// <summary>
    /// Editor Parameter.
    /// Prefab for the help icon player see when an eligible vision is applicable.
    /// When the prefab is not set, the icon is not shown to the player at all, this is desirable to quickly retrieve a toggale state for vision without actually showing
    /// the player anything.
    /// </summary>
	public BubbleIcon bubbleIconPrefab;
	
    /// <summary>
    /// Editor Parameter.
    /// Tooltip appeared whenever the player touches an icon to know the definition of a currently eligible match on screen.
    /// This parameter will only be used when the bubbleIconPrefab is also used.
    /// </summary>
	public Tooltip tooltipPrefab;
    #endregion Editor Parameters

    #region Protected Factory Methods

    /// <summary>
    /// Initialize the ElreviaVision object by using any prefabs given to it's initial state.
    /// </summary>
    protected override void Awake() {
		base.Awake();
        VisionEnabled = false;
		Tooltip = null;
        FirstRun = true;
        
        // Tooltip and icon are built only when both prefabs are set. ShowTooltip and HideTooltip
        // are subscribed only here, so they never run with a null Tooltip.
        if(TooltipPrefab != null && BubbleIconPrefab != null) {
	        Tooltip = Instantiate(TooltipPrefab) as Tooltip;
		    Tooltip.Transform.parent = Transform;
		    Tooltip.name = "tooltip";
		    Tooltip.Hide();
		
		    BubbleIcon = Instantiate(BubbleIconPrefab) as BubbleIcon;
		    BubbleIcon.Transform.parent = Transform;
		    BubbleIcon.AddEventListener(ButtonEventTypes.DOWN, ShowTooltip);
		    BubbleIcon.AddEventListener(ButtonEventTypes.UP, HideTooltip);
        }
        
        ElreviaPlugin = new VisionPlugin(this);
        AddEventListener(ElreviaEventTypes.START, StartGame);
        AddEventListener(ElreviaEventTypes.INIT_SPIN, InitSpin);
        AddEventListener(ElreviaEventTypes.MATCH, ActivateVision);
        // MATCH and REELSSET share one handler. Either one re-evaluates the whole matrix, but only
        // while VisionEnabled is true.
        AddEventListener(ElreviaEventTypes.REELSSET, ActivateVision);

        enabled = false;
    }
    #endregion Protected Factory Methods

    #region Protected Properties

    private Tooltip Tooltip {
        get;
        set;
    }

    private bool FirstRun {
        get;
        set;
    }
	
	private VisionPlugin ElreviaPlugin {
		get;
		set;
	}

    public BubbleIcon BubbleIconPrefab {
        get {
            return bubbleIconPrefab;
        }
        set {
            bubbleIconPrefab = value;
        }
    }
	
	private Tooltip TooltipPrefab {
        get {
            return tooltipPrefab;
        }
        set {
            tooltipPrefab = value;
        }
    }
	
	private BubbleIcon BubbleIcon {
	    get;
	    set;
	}

    private bool VisionEnabled
    {
        get;
        set;
    }
    
    #endregion Protected Properties

    #region Public Methods

    /// <summary>
    /// Enables the vision on the matrix.
    /// </summary>
    /// <param name="game"> The current <see cref="IElreviaGameCore"/> to evaluate the Matrix.</param>
    public void EnableVision(IElreviaGameCore game) {
        // A null game is ignored and leaves VisionEnabled unchanged.
        if(game == null)
        {
            return;
        }

        // From here until the next INIT_SPIN, MATCH and REELSSET events refresh the matrix.
        VisionEnabled = true;
        for(int i = 0; i < game.Matrix.Width; ++i)
        {
            for(int j = 0; j < game.Matrix.Height; ++j)
            {
                // VisionEnabled was just set, so this reduces to CheckForMatch. Every cell gets an
                // INVOKE, so cells without a match are cleared too.
                bool value = VisionEnabled && game.CheckForMatch(i, j);
                // The target id has the form matrix.<column>.<row>, for example matrix.2.0. It
                // must match the ids attached in StartGame.
                DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix." + i + "." + j, VisionAction.ID, value));
            }
        }
    }
    #endregion Public Methods

	#region Protected methods
	
    private void StartGame(TEvent e) {
        ElreviaEvent elreviaEvent = e as ElreviaEvent;
        // Only the first START attaches one VisionAction per cell; later STARTs just reset, so no
        // cell gets a second action.
        if(FirstRun) {
            // Set up the Actions when the first run is called.
            VisionEnabled = false;
            FirstRun = false;

            string id = VisionAction.ID;
            for(int i = 0; i < elreviaEvent.Game.Matrix.Width; ++i)
            {
                for(int j = 0; j < elreviaEvent.Game.Matrix.Height; ++j)
                {
                    DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "matrix." + i + "." + j, id, new VisionAction()));
                }
            }

        } else {
        	// Start a short cut for when not on the first run
        	InitSpin(elreviaEvent);
        }
    }

    private void InitSpin(TEvent e) {
        ElreviaEvent elreviaEvent = e as ElreviaEvent;
        VisionEnabled = true;
        ClearVision(elreviaEvent);
        // Vision stays off after the clear, so MATCH and REELSSET are ignored until EnableVision
        // runs again.
        VisionEnabled = false;
        // Re-arms the EnableAction for the next spin.
        ElreviaPlugin.Reset();
    }

    private void ActivateVision(TEvent e) {
        ElreviaEvent elreviaEvent = e as ElreviaEvent;
        if(VisionEnabled) {
            EnableVision(elreviaEvent.Game);
        }
    }

    private void ClearVision(TEvent e) {
        ElreviaEvent elreviaEvent = e as ElreviaEvent;
        for(int i = 0; i < elreviaEvent.Game.Matrix.Width; ++i)
        {
            for(int j = 0; j < elreviaEvent.Game.Matrix.Height; ++j) {
                DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, "matrix." + i + "." + j, VisionAction.ID, false));
            }
        }
    }
    
    private void ShowTooltip(TEvent e) {
        Vector3 pos = BubbleIcon.Transform.position;
        // Anchors the tooltip at the icon's top edge, half the icon's height above its centre.
        pos.y += BubbleIcon.Height / 2.0f;
        Tooltip.Show(pos);
    }
    
    private void HideTooltip(TEvent evt) {
        Tooltip.Hide();
    }
    
    #endregion Protected Methods

    #region ISpriteMananged Implementation
    public GameObject OwningGameObject {
        get {
            return null;
        }
    }
    #endregion

    #region Public IPlugin Implementation
    public IEnumerator LoadConfig(XmlNode node) {
        XmlElement element = node as XmlElement;
        XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
        for(int i = 0; i < parameters.Count; ++i)
        {
            XmlElement param = parameters[i] as XmlElement;
            if (!param.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
            if (!param.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;
            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
            switch (name)
            {
				case "textcolor":
					// An unparseable value throws inside the try, which leaves the previous color
					// in place.
					try {
						// Accepts values with or without a 0x prefix.
						value = value.Replace("0x", string.Empty);
						int iColor = int.Parse(value, NumberStyles.HexNumber);
						Color c = new Color();
						// Splits 0xRRGGBB into channels scaled to 0..1. For example, 0x336699
						// gives r 0.2, g 0.4, b 0.6. Bits above the low 24 are ignored and alpha
						// is forced to 1.
						c.r = ((iColor & 0xFF0000) >> 16) / 255.0f;
						c.g = ((iColor & 0x00FF00) >> 8) / 255.0f;
						c.b = ((iColor & 0x0000FF)) / 255.0f;
						c.a = 1.0f;
						// A static field, so this changes the highlight color for every
						// VisionAction.
						ElreviaVision.TEXT_COLOR = c;
					}
					catch(Exception) {
					}
					break;
				case "glowcolor":
					try {
						value = value.Replace("0x", string.Empty);
						int iColor = int.Parse(value, NumberStyles.HexNumber);
						Color c = new Color();
						c.r = ((iColor & 0xFF0000) >> 16) / 255.0f;
						c.g = ((iColor & 0x00FF00) >> 8) / 255.0f;
						c.b = ((iColor & 0x0000FF)) / 255.0f;
						c.a = 1.0f;
						ElreviaVision.GLOW_COLOR = c;
					}
					catch(Exception) {
					}
					break;
                case "tooltip":
                    // Tooltip settings are ignored when no tooltip was built.
                    if(Tooltip != null)
                    {
                        Tooltip.LoadConfig(param);
                    }
                    break;
            }
        }

        // Always ends by waiting one frame end, even when no parameter matched.
        yield return new WaitForEndOfFrame();
	}
	
    /// <summary>
    /// Executed when another entity within the Elrevia system is requesting this plugin for a specific module by name.
    /// Modules represent a component within a given plugin, thus a plugin can expose several different
    /// "objects" or components to other "plugins" by directly requesting them here by name.
    /// </summary>
    /// <returns>
    /// Returns the module associated with the name, or null when there is none.
    /// </returns>
    public object GetModuleByName(string name)
    {
        // bubbleicon returns a dictionary with the keys icon and tooltip, or null when no icon was
        // built. slingoplugin returns the VisionPlugin.
        switch(name)
        {
            case "bubbleicon":
		        if(BubbleIcon != null) {
		            Dictionary<string, object> vals = new Dictionary<string, object>();
		            vals.Add("icon", BubbleIcon);
		            vals.Add("tooltip", Tooltip);
                    return vals;
		        }
                break;
            case "slingoplugin":
                return ElreviaPlugin;
        }
        
        return null;
    }
	
	#endregion Public IPlugin Implementation

    #region Public ISpriteManaged Implementation
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        if(BubbleIcon != null) {
            // The icon sprite is registered only with the manager keyed by its tag; with no such
            // manager nothing here changes.
            if(managers.ContainsKey(BubbleIcon.IconSprite.tag)) {
                BubbleIcon.IconSprite.enabled = true;
                managers[BubbleIcon.IconSprite.tag].AddSprite(BubbleIcon.IconSprite);
                // The sprite is enabled for registration, but the icon starts hidden.
                BubbleIcon.Visible = false;
            }
        }

        if(Tooltip != null) {
            yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
        }
        
        yield return new WaitForEndOfFrame();
    }
	#endregion
}

/// <summary>
/// This specific vision flavor is only about setting up the Vision available properties and
/// to Enable them when it is detected we can, timing to enable it is for the milestone where the
/// player browses a matrix and we have the visual equivocation.
/// </summary>
class VisionPlugin : IElreviaPlugin
{
	private EnableAction mAction;
	
	public VisionPlugin(ElreviaVision v) {
		Action = new EnableAction(v);
	}
	
	#region private
	private EnableAction Action {
		get {
			return mAction;
		}
		set {
			mAction = value;
		}
	}
	#endregion
	
	#region IElreviaPlugin implementation
	public void Reset ()
	{
		Action.Reset();
	}
	
    /// <summary>
    /// Only the UIRESOLUTION state gets the action; every other state gets null.
    /// </summary>
    public IElreviaAction GetStateProcessAction(string state) {
        switch(state)
        {
            case "UIRESOLUTION":
                return Action;
        }
        return null;
    }

    /// <summary>
    /// The same priority applies to every state.
    /// </summary>
    public int GetStateProcessPriority(string state) {
        return 1;
    }
	#endregion
}

/// <summary>
/// This particular action evaluates the Elrevia Reelsets on the matrix and enables the visions accordingly. 
/// </summary>
class EnableAction : IElreviaAction {
    private bool mReady;
    private bool mDone;
	private ElreviaVision mVision;

	public EnableAction(ElreviaVision v) {
		Ready = true;
		Done = false;
		Vision = v;
	}
	
	#region private
	public bool Ready {
		get {
			return mReady;
		}
		private set {
			mReady = value;
		}
	}

    public bool Done {
        get {
            return mDone;
        }
        private set
        {
            mDone = value;
        }
    }

	private ElreviaVision Vision {
		get {
			return mVision;
		}
		set {
			mVision = value;
		}
	}
	#endregion

	#region IElreviaAction implementation
    /// <summary>
    /// Resets the action.
    /// </summary>
    public void Reset() {
    	Ready = true;
    	Done = false;
    }
		
		/// <summary>
    /// Executes this operation.
    /// </summary>
    /// <param name='game'>
    /// The IElreviaGameCore to use for retrieving the game Matrix and any ReelsSet's which are complete.
    /// </param>
    public void Execute(IElreviaGameCore game) {
    	// Ready goes false while running and Done true afterwards. Reset, reached from InitSpin,
    	// re-arms both for the next spin.
    	Ready = false;
        Vision.EnableVision(game);
    	Done = true;
    }
	#endregion

}

/// <summary>
/// Handle the visual aspect of Vision, enabling and disabling the given prefab the light.
/// </summary>
public class VisionAction : IActionElement, ISpriteManaged
{
	#region Constants
	public const string ID = "ELREVIA_VISION";
	#endregion Constants

    #region Public Methods
    public VisionAction() {
        Target = null;
        PreviousColor = Color.black;
    }

    public void Invoke(object args) {
        // Null or false clears the highlight. Any other value must be a boxed bool, or the cast
        // throws InvalidCastException.
        bool highlight = args != null && (bool)args;
        if(highlight) {
            Target.Configure(ElreviaVision.TEXT_COLOR, ElreviaVision.GLOW_COLOR, true);
        } else {
            // Restores the text color captured at Attach.
            Target.Configure(PreviousColor, ElreviaVision.GLOW_COLOR, false);
        }
    }
    #endregion Public Methods

    #region Private Properties

    private MatrixCell Target {
        get;
        set;
    }

    private Color PreviousColor {
        get;
        set;
    }
    #endregion Private Properties
	
	#region ISpriteManaged Implementation
	public GameObject OwningGameObject {
		get {
			return null;
		}
	}
	#endregion

    #region Public IActionElement Implementation
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        yield return new WaitForEndOfFrame();
    }
    
    public void Attach(IDisplayElement ide) {
        // ide must be a MatrixCell. Otherwise Target is null and reading TextColor throws; Invoke
        // also needs Attach to have run first.
        Target = ide as MatrixCell;
        PreviousColor = Target.TextColor;
    }
    
    public void Remove(IDisplayElement ide) {
        //no-op
    }
    
    public void Invoke() {
        Invoke(null);
    }
    #endregion Public IActionElement Implementation
}

/*
 * Base behaviour for configurable display elements that build a tree of child elements from XML
 * and carry named lists of action handlers. Awake creates the request dispatcher and the empty
 * child and action tables, so it has to run before LoadConfig, AddElement or AttachAction.
 * LoadConfig is a coroutine: for each element child it loads an asset through AssetLoader,
 * instantiates it, registers it as a child, applies position and size, then awaits the child's own
 * LoadConfig, so the tree is built depth first. Afterwards it subscribes to property and action
 * events and dispatches LOADED. REQUEST display events use a private local dispatcher, while every
 * other event type goes to the MovieClip base.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Base class that all other display elements should derive from.
public abstract class DisplayElement : MovieClip, IDisplayElement, ISpriteManaged, ILayoutObject
{
	protected DisplayElement() : base() {}
	
	// XML Attributes
	protected static readonly string XML_NODE_ELEMENT 	= "element";
	protected static readonly string XML_ATTRIBUTE_ID 	= "id";
	protected static readonly string XML_ATTRIBUTE_X 	= "x";
	protected static readonly string XML_ATTRIBUTE_Y 	= "y";
	protected static readonly string XML_ATTRIBUTE_WIDTH	= "width";
	protected static readonly string XML_ATTRIBUTE_HEIGHT	= "height";
	protected static readonly string XML_ATTRIBUTE_DEPTH	= "depth";
	protected static readonly string XML_ATTRIBUTE_BUNDLE	= "bundle";
	protected static readonly string XML_ATTRIBUTE_ASSET	= "asset";

	// Member Variables
	private IDisplayElement	mContainer;
	private string 			mAssetPath;
    
	private System.Xml.XmlNode											mConfig;
	private Dictionary<string, IDisplayElement>							mElements;
	private Dictionary<string, List<IActionElement>>					mActions;
	private IEventDispatcher											mDisplayEventDispatcher;

	
	/// Register DisplayController Events
	protected override void Awake() 
	{
		base.Awake();
		
		// REQUEST display events are held on this separate dispatcher, and the routing overrides
		// below send only that one type here.
		this.DisplayEventDispatcher = new LocalEventDispatcher();
		this.Container = null;
		this.AssetPath = null;
		this.Config = null;
		this.Elements = new Dictionary<string, IDisplayElement>();
		this.Actions = new Dictionary<string, List<IActionElement>>();
	}
	
	// Implement Interface Methods
	
	// IDisplayElement - ID
	public string ID 
	{
		// The ID is the GameObject's name, so setting it renames the object in the scene
		// hierarchy, and it is also the key under which LoadConfig registers the element with its
		// parent.
		get { return this.GameObject.name; }
		set { this.GameObject.name = value; }
	}

	// IDisplayElement - Container
	public IDisplayElement Container
	{
		get {return this.mContainer;}	
		set {this.mContainer = value;}
	}	
	
	// IDisplayElement - Asset Path 
	public string AssetPath
	{
		get {return this.mAssetPath;}	
		set {this.mAssetPath = value;}
	}
	

	// Property - Config
	private System.Xml.XmlNode Config {
		get {return this.mConfig;}	
		set {this.mConfig = value;}
	}	


	// Property - Elements
	private Dictionary<string, IDisplayElement> Elements {
		get {return this.mElements;}	
		set {this.mElements = value;}
	}	

	// Property - Actions
	private Dictionary<string, List<IActionElement>> Actions {
		get {return this.mActions;}	
		set {this.mActions = value;}
	}	

	private IEventDispatcher DisplayEventDispatcher {
		get {return this.mDisplayEventDispatcher;}	
		set {this.mDisplayEventDispatcher = value;}
	}	
		
	// IEventListener
	public override void AddEventListener(System.Enum type, EventListenerCallback listener)
	{
		this.AddEventListener(type, listener, null);
	}
	public override void AddEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		// Only a DisplayEventTypes value equal to REQUEST goes to the local dispatcher; a value of
		// any other enum type goes to the base, even if it has the same underlying number.
		if(type is DisplayEventTypes && (DisplayEventTypes)type == DisplayEventTypes.REQUEST)
		{
			this.DisplayEventDispatcher.AddEventListener(type, listener, args);
		}
		else
		{
			base.AddEventListener(type, listener, args);
		}
	}
	
	public override bool DispatchEvent (TEvent evt)
	{
		
		// Dispatch follows the same rule, keyed on the event's Type, so a REQUEST event reaches
		// only listeners that were added through the REQUEST branch.
		if(evt is DisplayEvent && (DisplayEventTypes)((DisplayEvent)evt).Type == DisplayEventTypes.REQUEST)
		{
			return this.DisplayEventDispatcher.DispatchEvent(evt);
		}
		else
		{
			return base.DispatchEvent(evt);
		}
	}
	
	public override bool HasEventListener(System.Enum type)
	{		
		if(type is DisplayEventTypes && (DisplayEventTypes)type == DisplayEventTypes.REQUEST)
		{
			return this.DisplayEventDispatcher.HasEventListener(type);
		}
		else
		{
			return base.HasEventListener(type);
		}
	}
	
	public override void RemoveEventListener(System.Enum type, EventListenerCallback listener)
	{
		this.RemoveEventListener(type, listener, null);
	}
	public override void RemoveEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		
		if(type is DisplayEventTypes && (DisplayEventTypes)type == DisplayEventTypes.REQUEST)
		{
			this.DisplayEventDispatcher.RemoveEventListener(type, listener, args);
		}
		else
		{
			base.RemoveEventListener(type, listener, args);
		}
	}
	
	// IConfigLoader
	public virtual IEnumerator LoadConfig(System.Xml.XmlNode node)
	{
		if(node != null && node.NodeType == XmlNodeType.Element)
		{
			System.Xml.XmlElement element = node as XmlElement;
			// SelectNodes with a bare name matches only direct children named element; deeper ones
			// are reached when each child runs its own LoadConfig.
			System.Xml.XmlNodeList childElements = element.SelectNodes(XML_NODE_ELEMENT);
			
			if(childElements.Count > 0)
			{
				AssetLoader loader = AssetLoader.Instance;
				foreach(System.Xml.XmlNode itemNode in childElements)
				{
					if(itemNode.NodeType == XmlNodeType.Element)
					{
						System.Xml.XmlElement itemElement = itemNode as XmlElement;
						if(itemElement.HasAttribute(XML_ATTRIBUTE_BUNDLE) && itemElement.HasAttribute(XML_ATTRIBUTE_ASSET))
						{
							string sBundle = itemElement.GetAttribute(XML_ATTRIBUTE_BUNDLE);
							string sAsset = itemElement.GetAttribute(XML_ATTRIBUTE_ASSET);
							AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD,sBundle, sAsset);
							// Yielding on StartCoroutine suspends this load until the asset
							// coroutine finishes, so evt.Asset is filled in before it is read
							// below, and assets load one after another.
							yield return loader.StartCoroutine(loader.DoLoadAsset(evt));
					        
							// A missing asset, or one that is not a GameObject, is logged and
							// skipped, and the loop moves on to the next element.
							if(evt.Asset == null || !(evt.Asset is GameObject))
							{
						        Debug.LogError("Failed to Load Asset: " + sBundle + "." + sAsset + ", Skipping it!");
							    continue;
							}
							else
							{
						        Debug.Log ("Loaded Asset: " + sBundle + "." + sAsset + " = " + evt.Asset);
							}
							
					        GameObject asset = GameObject.Instantiate(evt.Asset) as GameObject;
					        DisplayElement de = asset.GetComponent(typeof(DisplayElement)) as DisplayElement;
							
						    if(itemElement.HasAttribute(XML_ATTRIBUTE_ID)) 
							{
							    // Without an id attribute the element keeps the name Unity gave
							    // the clone; a repeated ID makes the Dictionary.Add in AddElement
							    // throw.
							    de.ID = itemElement.GetAttribute(XML_ATTRIBUTE_ID);
						    }
							
							de.AssetPath = AssetLoader.Instance.AssetBundleBaseURL + evt.BundleName + "/" + evt.AssetName;
							
							AddElement(de.ID, de);
							
							int x;
							// Each of x, y, width and height is applied only when it is present
							// and parses as an integer; a value such as 12.5 fails TryParse and
							// leaves the prefab's value unchanged.
							if(itemElement.HasAttribute(XML_ATTRIBUTE_X) && System.Int32.TryParse(itemElement.GetAttribute(XML_ATTRIBUTE_X), out x))
							{
								de.X 	= x;
							}
							
							int y;
							if(itemElement.HasAttribute(XML_ATTRIBUTE_Y) && System.Int32.TryParse(itemElement.GetAttribute(XML_ATTRIBUTE_Y), out y))
							{
								de.Y 	= y;
							}
							
							int w;
							if(itemElement.HasAttribute(XML_ATTRIBUTE_WIDTH) && System.Int32.TryParse(itemElement.GetAttribute(XML_ATTRIBUTE_WIDTH), out w))
							{
								de.Width 	= w;
							}
							
							int h;							
							if(itemElement.HasAttribute(XML_ATTRIBUTE_HEIGHT) && System.Int32.TryParse(itemElement.GetAttribute(XML_ATTRIBUTE_HEIGHT), out h))
							{
								de.Height 	= h;
							}
							
							de.Visible = true;
							
							// The child is registered, placed and shown before its own config
							// runs, and this loop moves to the next sibling only after the child's
							// LoadConfig coroutine has finished.
							yield return loader.StartCoroutine(de.LoadConfig(itemElement));
							Debug.Log("Loaded Config for Asset: " + sBundle + "." + sAsset);
						}
	
					}
				}	
			}
		}
		
		// These subscriptions are made only after all children have loaded, and the action
		// listeners pass this element's ID as their argument.
		this.AddEventListener(DisplayEventTypes.SETPROP, OnSetProperty);
		this.AddEventListener(ActionEventTypes.ATTACH, OnAttachAction, this.ID);
		this.AddEventListener(ActionEventTypes.REMOVE, OnRemoveAction, this.ID);
		this.AddEventListener(ActionEventTypes.INVOKE, OnInvokeAction, this.ID);
		
		// LOADED is dispatched even when the node is null or has no element children, so anything
		// waiting on it is still notified.
		this.DispatchEvent(new DisplayEvent(DisplayEventTypes.LOADED));
	}
	
	// ILayoutObject
	public virtual IEnumerator LoadLayout (System.Xml.XmlElement node)
	{
		yield return null;
		
	}
	
	// IDisplayElement - Child Adoption
	
	public void AddElement (string name, object ele)
	{
        if(ele is IDisplayElement)
        {
		    // Only IDisplayElement values are recorded and can be found by GetElement, but any
		    // MonoBehaviour, recorded or not, is reparented under this transform.
		    this.Elements.Add(name, ele as IDisplayElement);
        }
		if(!ele.IsNull() && ele is MonoBehaviour) 
		{
			(ele as MonoBehaviour).transform.parent = this.transform;		
		}
	}
	
	
	public IDisplayElement GetElement (string name)
	{
		// An unknown name throws KeyNotFoundException rather than returning null.
		return this.Elements[name];
	}

	/// Attach an action to the display element
	public void AttachAction(string action, IActionElement handler)
	{
		
		if(handler.IsNull()) { return; }
	
		if(!this.Actions.ContainsKey(action))
		{
			this.Actions.Add(action, new List<IActionElement>());
		}
			
		// Handlers are appended and run in attach order, so a handler attached twice is invoked
		// twice.
		this.Actions[action].Add(handler);
		
		if(!handler.OwningGameObject.IsNull())
		{
			handler.OwningGameObject.transform.parent = this.transform;
		}

		// Attach runs last, after the handler has been stored and reparented under this transform.
		handler.Attach(this);
	}	

	/// Remove an action from the display element
	public void RemoveAction(string action, IActionElement handler)
	{
		if(handler.IsNull()) { return; }
		if(!this.Actions.ContainsKey(action)) { return; }

		// IndexOf finds the first match, so for a handler attached twice one RemoveAction call
		// removes one copy and the other still runs on later invokes.
		int index = this.Actions[action].IndexOf(handler);
		
		if(index == -1) { return; }

		this.Actions[action].RemoveAt(index);
		
		// Remove is called only for a handler that was found in the list; otherwise the method
		// returns without notifying it.
		handler.Remove(this);
	}

	/// Invoke an action on the display element
	public void InvokeAction(string action)
	{
		this.InvokeAction(action, null);
	}	
	/// Invoke an action on the display element
	public void InvokeAction(string action, object args)
	{
		
		// An action name with no handlers is ignored silently.
		if(!this.Actions.ContainsKey(action)) { return; }
		
		List<IActionElement> actionList = this.Actions[action];
		
		for(int i=0; i<actionList.Count; i++)
		{
			actionList[i].Invoke(args);
		}
	}
	
	// ISpriteManaged
	/// Apply a Sprite Manager to this display object hierarchy
	public virtual IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
        AssetLoader loader = AssetLoader.Instance;
        // Each child's sprite setup finishes before the next one starts; the action handlers
        // follow in the same way, and then one frame end is awaited.
        foreach(DisplayElement element in this.Elements.Values)
        {
            if(!element.IsNull())
            {
                yield return loader.StartCoroutine(element.SetSpriteManager(managers));
            }
        }
        
        foreach(List<IActionElement> actionElements in this.Actions.Values)
        {
            foreach(IActionElement ae in actionElements)
            {
                yield return loader.StartCoroutine(ae.SetSpriteManager(managers));
            }
        }
        yield return new WaitForEndOfFrame();
	}
	

	/// <summary>
	/// By default no key is handled and false is returned; subclasses override this to map SETPROP
	/// keys onto their own properties.
	/// </summary>
	protected virtual bool SetDisplayElementProperty(string key, object value) {return false;}
	
	private void OnAttachAction(TEvent e) 
	{
		ActionEvent ae = e as ActionEvent;
		
		// Attach events whose ActionArgs is not an IActionElement are ignored.
		if(!(ae.ActionArgs is IActionElement)) { return; }
		
		this.AttachAction(ae.Action, ae.ActionArgs as IActionElement);
	}
	
	private void OnRemoveAction(TEvent e) 
	{
		ActionEvent ae = e as ActionEvent;
		
		if(!(ae.ActionArgs is IActionElement)) { return; }
		
		this.RemoveAction(ae.Action, ae.ActionArgs as IActionElement);
	}
	
	private void OnInvokeAction(TEvent e) 
	{
		ActionEvent ae = e as ActionEvent;
		
		// Unlike attach and remove, invoke passes ActionArgs through unchanged as the argument
		// given to each handler.
		this.InvokeAction(ae.Action, ae.ActionArgs);
	}	
	
	
	protected virtual void OnSetProperty(TEvent e) 
	{
		
		if(!(e is DisplayEvent)) { return; }
		
		DisplayEvent displayEvent = e as DisplayEvent;
		
		// An element applies a SETPROP only when the event's Element equals its own ID; other
		// elements ignore it.
		if(displayEvent.Element == this.ID){
			try 
			{
				// The boolean result is not used; only NotImplementedException is caught and
				// logged as a warning, and any other exception propagates.
				this.SetDisplayElementProperty(displayEvent.Prop, displayEvent.Value);
			} catch (System.NotImplementedException)
			{
				Debug.LogWarning(this.ID + " was sent a SETPROP that was unhandled. (" + displayEvent.Prop + ", " + displayEvent.Value.ToString() + ")");
			}
		}
	}
}

/*
 * Loads plugin prefabs described in XML and keeps them by id, filtering them by the power-ups of
 * the current challenge. The constructor copies those power-ups once, so later changes to the
 * challenge are not seen here. LoadPlugins is a coroutine that, for each plugin passing its load
 * condition, loads the asset, instantiates it under the parent transform, awaits the plugin's own
 * LoadConfig, registers it and dispatches LOADED; after the whole list it dispatches READY.
 * SetSpriteManager then forwards sprite managers to each registered plugin.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PluginManager : EventDispatcher, ISpriteManaged
{    
	private static readonly string XML_NODE_PLUGIN = "plugin";
	private static readonly string XML_NODE_LOAD_CONDITION = "loadcondition";
	
	private static readonly string XML_ATTRIBUTE_BUNDLE = "bundle";
	private static readonly string XML_ATTRIBUTE_ASSET = "asset";
	private static readonly string XML_ATTRIBUTE_ID = "id";
	private static readonly string XML_ATTRIBUTE_VALUE = "value";
	
	private Dictionary<string, IPlugin>				mPlugs;
	private Transform								mParentTransform;
	private List<string>							mPowerups;
	
	public PluginManager (Transform parent)
	{
		this.ParentTransform  = parent;
		
		this.Plugs = new Dictionary<string, IPlugin>();

        this.Powerups = new List<string>();
        
			
        // When the current challenge reports no power-ups the list stays empty, so every plugin
        // that declares a load condition is skipped.
        if(ElreviaChallengeManager.Instance.Current.HasPowerups == true)
        {
	        Powerups.AddRange(ElreviaChallengeManager.Instance.Current.Powerups);
        }
    }
	
	/// Defines which plugs have been defined in the player's ElreviaChallenge.
	private Dictionary<string, IPlugin> Plugs {
		get {return this.mPlugs;}
		set {this.mPlugs = value; }
	}	
	
	private Transform ParentTransform {
		get {return this.mParentTransform;}	
		set {this.mParentTransform = value;}
	}
	
	private List<string> Powerups {
		get {return this.mPowerups;}	
		set {this.mPowerups = value;}
	}	
	
	public IEnumerator LoadPlugins(System.Xml.XmlNode node)
	{
		if(node == null)
		{
			throw new InvalidOperationException("Xml node cannot be null.");
		}
		else if(node.NodeType != XmlNodeType.Element)
		{			
			throw new XmlException("Found unexpected node type \"" + node.NodeType 
							       + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
		}
		
		System.Xml.XmlElement element = node as XmlElement;
		
		// GetElementsByTagName returns plugin elements at any depth below the node, in document
		// order, not only its direct children.
		System.Xml.XmlNodeList plist = element.GetElementsByTagName(XML_NODE_PLUGIN);
		
		AssetLoader loader = AssetLoader.Instance;
		
		foreach(System.Xml.XmlNode pluginNode in plist)
		{
			System.Xml.XmlElement pluginElement = pluginNode as XmlElement;
			
			if(CheckLoadCondition(pluginElement))
			{
				// Plugins that lack a bundle, asset or id attribute are skipped without a message.
				if(!pluginElement.HasAttribute(XML_ATTRIBUTE_BUNDLE)) { continue; }
				if(!pluginElement.HasAttribute(XML_ATTRIBUTE_ASSET)) { continue; }
				if(!pluginElement.HasAttribute(XML_ATTRIBUTE_ID)) { continue; }
				
				string sBundle = pluginElement.GetAttribute(XML_ATTRIBUTE_BUNDLE);
				string sAsset = pluginElement.GetAttribute(XML_ATTRIBUTE_ASSET);
				string sID = pluginElement.GetAttribute(XML_ATTRIBUTE_ID);
				
				AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, sBundle, sAsset); 
				yield return loader.StartCoroutine(loader.DoLoadAsset(evt));

				GameObject obj = GameObject.Instantiate(evt.Asset) as GameObject;
				obj.transform.parent = this.ParentTransform;
				// An instance without an IPlugin component stays under the parent transform but is
				// not registered and fires no LOADED event.
				IPlugin plug = obj.GetComponent(typeof(IPlugin)) as IPlugin;
				
				if(plug != null) 
				{
					obj.name = sID;
					
                    yield return loader.StartCoroutine(plug.LoadConfig(pluginElement));
					
					// A repeated id makes Dictionary.Add throw, after that plugin's LoadConfig has
					// already run.
					this.Plugs.Add(sID, plug);
					
					this.DispatchEvent(new PluginEvent(PluginEventTypes.LOADED, sID, plug, pluginElement));
				}
			}
		}
		
		this.DispatchEvent(new PluginEvent(PluginEventTypes.READY));
	}		
	
	private bool CheckLoadCondition(System.Xml.XmlElement element)
	{		
		// This also searches descendants, so loadcondition elements anywhere inside the plugin
		// element count.
		System.Xml.XmlNodeList conditionList = element.GetElementsByTagName(XML_NODE_LOAD_CONDITION);
		
		if(conditionList.Count == 0) { return true; }
		
		for(int i=0; i<conditionList.Count; i++)
		{
			System.Xml.XmlElement conditionElement = conditionList[i] as XmlElement;
			
			string id = conditionElement.GetAttribute(XML_ATTRIBUTE_VALUE);
			
			// Conditions are ORed: with power-ups {shield}, conditions magnet and shield pass on
			// the second one.
			if(Powerups.Contains(id)) { return true; }
		}

		return false;
	}
	
	// IPluginManager
	/// Retrieve a plugin from the manager
	public IPlugin GetPlugin (string name)
    {
	    // An unknown name throws KeyNotFoundException.
	    return this.Plugs[name];
    }
	
	// ISpriteManaged
	/// Apply a Sprite Manager to this display object hierarchy
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        AssetLoader loader = AssetLoader.Instance;
        foreach(IPlugin plugin in this.Plugs.Values)
        {
            if(!plugin.IsNull())
            {
                yield return loader.StartCoroutine(plugin.SetSpriteManager(managers));
            }
        }
        yield return new WaitForEndOfFrame();
    }
}

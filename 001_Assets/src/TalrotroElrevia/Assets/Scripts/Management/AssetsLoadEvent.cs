/*
 * Describes a batch request for several assets from one bundle and also serves as the reply.
 * AssetLoader.DoLoadAssets builds a new instance with type LOADED or FAILED, fills in the
 * name-to-object dictionary and passes it to one of the two callbacks the request carried. Unlike
 * AssetLoadEvent, every property here is read-only from outside, so results arrive as new events
 * rather than by changing the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetsLoadEvent : TEvent
{
	private AssetsLoadEventTypes mAssetLoadEventType;
	private EventListenerCallback mOnLoadedCallback;
	private EventListenerCallback mOnFailedCallback;
	private Dictionary<string, UnityEngine.Object> mAssets;
	private string mBundleName;
	private string[] mAssetNames;
	
	
	#region Constructors
	/// <summary>
	/// Starts with an empty asset dictionary, so Assets is not null for events built this way.
	/// </summary>
	public AssetsLoadEvent(AssetsLoadEventTypes type, string bundleName, string[] assetNames, EventListenerCallback onLoaded, EventListenerCallback onFailed):base(type)
	{
		this.AssetLoadEventType = type;
		this.BundleName = bundleName;
		this.AssetNames = assetNames;
		this.Assets = new Dictionary<string, UnityEngine.Object>();
		this.OnLoadedCallback = onLoaded;
		this.OnFailedCallback = onFailed;
	}

	public AssetsLoadEvent(AssetsLoadEventTypes type, string bundleName, string[] assetNames, Dictionary<string, UnityEngine.Object> assets, EventListenerCallback onLoaded, EventListenerCallback onFailed):base(type)
	{
		this.AssetLoadEventType = type;
		this.BundleName = bundleName;
		this.AssetNames = assetNames;
		this.Assets = assets;
		this.OnLoadedCallback = onLoaded;
		this.OnFailedCallback = onFailed;
	}
	
	#endregion
	
	#region Public Properties
	/// <summary>
	/// Private, so the type is read back only by Clone.
	/// </summary>
	private AssetsLoadEventTypes AssetLoadEventType
	{
		get { return mAssetLoadEventType;}
		set { mAssetLoadEventType = value;}
	}

	public EventListenerCallback OnLoadedCallback
	{
		get { return mOnLoadedCallback;}
		private set { mOnLoadedCallback = value;}
	}

	public EventListenerCallback OnFailedCallback
	{
		get { return mOnFailedCallback;}
		private set { mOnFailedCallback = value;}
	}

	public Dictionary<string, UnityEngine.Object> Assets
	{
		get { return mAssets;}
		private set { mAssets = value;}
	}
	
	public string BundleName
	{
		get { return mBundleName;}
		private set { mBundleName = value;}
	}
	
	public string[] AssetNames
	{
		get { return mAssetNames;}
		private set { mAssetNames = value;}
	}
	#endregion
	
	#region Implement implemented abstract members of TEvent
	
	/// <summary>
	/// The clone shares the AssetNames array and the Assets dictionary with the original, so a
	/// change made through either shows in both.
	/// </summary>
	public override TEvent Clone ()
	{
		return new AssetsLoadEvent(this.AssetLoadEventType, this.BundleName, this.AssetNames, this.Assets, this.OnLoadedCallback, this.OnFailedCallback);
	}
	
	public override string ToString ()
	{
		return "[" + this.GetType().Name + " " + this.GetParamString() + "]";
	}
	

	#endregion
	
	#region implemented abstract members of TEvent
	/// <summary>
	/// The names array and the dictionary are appended through their own ToString, which gives
	/// their type names rather than their contents.
	/// </summary>
	protected override string GetParamString ()
	{
		return "bundleName=" + this.mBundleName + " assetName=" + this.mAssetNames + " asset=" + this.mAssets + " onLoaded=" + this.mOnLoadedCallback + " onFailed=" + this.mOnFailedCallback + " " + base.GetParamString ();
	}
	#endregion
}

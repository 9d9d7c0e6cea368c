/*
 * Carries one asset request through the event system: the bundle and asset names are fixed at
 * construction, while the event type and the loaded object stay writable so a loader can record
 * the result on the same instance. AssetLoader.DoLoadAsset does this by setting Asset and
 * switching the type to LOADED or FAILED. Optional args ride along untouched.
 */
using System;
using UnityEngine;

public class AssetLoadEvent : TEvent
{
	private AssetLoadEventTypes mAssetLoadEventType;
	private UnityEngine.Object mAsset;
	private string mBundleName;
	private string mAssetName;
	private object mAssetLoadArgs;
	
	#region Constructors
	/// <summary>
	/// The shorter constructors leave Asset and AssetLoadArgs null; the type goes both to the base
	/// event and to the local field.
	/// </summary>
	public AssetLoadEvent(AssetLoadEventTypes type, string bundleName, string assetName):base(type)
	{
		this.AssetLoadEventType = type;
		this.BundleName = bundleName;
		this.AssetName = assetName;
		this.Asset = null;
		this.AssetLoadArgs = null;
	}
	public AssetLoadEvent(AssetLoadEventTypes type, string bundleName, string assetName, UnityEngine.Object asset):base(type)
	{
		this.AssetLoadEventType = type;
		this.BundleName = bundleName;
		this.AssetName = assetName;
		this.Asset = asset;
		this.AssetLoadArgs = null;
	}
	public AssetLoadEvent(AssetLoadEventTypes type, string bundleName, string assetName, UnityEngine.Object asset, object args):base(type)
	{
		this.AssetLoadEventType = type;
		this.BundleName = bundleName;
		this.AssetName = assetName;
		this.Asset = asset;
		this.AssetLoadArgs = args;
	}
	
	#endregion
	
	#region Public Properties
	public AssetLoadEventTypes AssetLoadEventType
	{
		get { return mAssetLoadEventType;}
		set { mAssetLoadEventType = value;}
	}
	
	public UnityEngine.Object Asset
	{
		get { return mAsset;}
		set { mAsset = value;}
	}
	
	public string BundleName
	{
		get { return mBundleName;}
		private set { mBundleName = value;}
	}
	
	public string AssetName
	{
		get { return mAssetName;}
		private set { mAssetName = value;}
	}
	
	public object AssetLoadArgs
	{
		get{ return this.mAssetLoadArgs; }
		private set{ this.mAssetLoadArgs = value; }
	}
	#endregion
	
	#region Implement implemented abstract members of TEvent
	
	/// <summary>
	/// The clone holds the same Asset and args references as the original, so only the event
	/// wrapper is new.
	/// </summary>
	public override TEvent Clone ()
	{
		return new AssetLoadEvent(this.AssetLoadEventType, this.BundleName, this.AssetName, this.Asset, this.AssetLoadArgs);
	}
	
	public override string ToString ()
	{
		return "[" + this.GetType().Name + " " + this.GetParamString() + "]";
	}
	
	
	#endregion
	
	#region implemented abstract members of TEvent
	/// <summary>
	/// Puts this event's own fields ahead of the base parameters; ToString wraps the result in
	/// brackets after the type name.
	/// </summary>
	protected override string GetParamString ()
	{
		return "bundleName=" + this.mBundleName + " assetName=" + this.mAssetName + " asset=" + this.mAsset + "  assetLoadArgs=" + this.AssetLoadArgs + " " + base.GetParamString ();
	}

	#endregion
}

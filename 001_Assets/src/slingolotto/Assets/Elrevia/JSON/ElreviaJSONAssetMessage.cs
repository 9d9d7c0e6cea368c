/*
 * Builds the ASSET_LIST request and receives the server's asset list and server time back into the
 * same object. The request fills the app version and asset bundle version from the Android
 * activity through JNI. Outgoing JSON holds only the JsonProperty members: appVersion,
 * assetBundleVersion, skew, and msg_type from the base. Incoming fields are matched by their
 * CustomJsonDeserialize names in the base class's token reader.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;


[JsonObject(MemberSerialization = MemberSerialization.OptIn, Id = "ASSET_LIST")]
public class ElreviaJSONAssetMessage : ElreviaJSONBaseMessage
{
	private string mAppVersion;
	private int mAssetBundleVersion;
	private string mSkew;
	private string[] mAssetList;
	private ElreviaServerTime mServerTime;

	public ElreviaJSONAssetMessage() : base(ElreviaJSONMessageTypes.ASSET_LIST)
	{
		// Both public constructors call into the Android activity, so building this message needs
		// the GameStateMachine singleton and a live Java instance behind it.
		this.AppVersion = GetAppVersion();
		this.AssetBundleVersion = GetAssetBundleVersion();
		this.Skew = null;
		this.AssetList = new string[0];
	}

	public ElreviaJSONAssetMessage(ElreviaAssetPacks pack) : base(ElreviaJSONMessageTypes.ASSET_LIST)
	{
		this.AppVersion = GetAppVersion();
		this.AssetBundleVersion = GetAssetBundleVersion();
		// Skew carries whatever name TEventAttribute.GetName gives for the pack; the parameterless
		// constructor leaves it null, so no pack is named.
		this.Skew = TEventAttribute.GetName(pack);
		this.AssetList = new string[0];
	}

	private ElreviaJSONAssetMessage(string appVersion, int version, string skew, string[] assetList) : base(ElreviaJSONMessageTypes.ASSET_LIST)
	{
		this.AppVersion = appVersion;
		this.AssetBundleVersion = version;
		this.Skew = skew;
		this.AssetList = assetList;
	}

	/**********************************************************************
				Public Members
	**********************************************************************/
	[JsonProperty("appVersion")]
	public string AppVersion
	{
		get { return mAppVersion; }
		set { mAppVersion = value; }
	}

	[JsonProperty("assetBundleVersion")]
	[CustomJsonDeserialize("assetBundleVersion")]
	public int AssetBundleVersion
	{
		get { return mAssetBundleVersion; }
		set { mAssetBundleVersion = value; }
	}

	[JsonProperty("skew")]
	public string Skew
	{
		get { return mSkew; }
		set { mSkew = value; }
	}

	/// <summary>
	/// Read only from the reply; with no JsonProperty it is never sent. An empty "assets" array
	/// leaves the current array in place.
	/// </summary>
	[CustomJsonDeserialize("assets")]
	public string[] AssetList
	{
		get { return mAssetList; }
		set { mAssetList = value; }
	}

	/// <summary>
	/// Write-only: the setter runs Init as soon as the reader assigns the nested object, so the
	/// received time is shifted to local time once per message.
	/// </summary>
	[CustomJsonDeserialize("elrevia_time")]
	public ElreviaServerTime ServerTime
	{
		set
		{
			mServerTime = value;
			mServerTime.Init();
		}
	}

	/**********************************************************************
				Inherited Methods
	**********************************************************************/
	public override System.Object Clone()
	{
		// The clone shares the same AssetList array and does not take over the server time.
		return new ElreviaJSONAssetMessage(this.AppVersion, this.AssetBundleVersion, this.Skew, this.AssetList);
	}

	public override string ToString()
	{
		string returnStr = base.ToString();
		returnStr += "\nskew: " + Skew + 
			"\nAssets:";
		foreach (string s in AssetList)
		{
			returnStr += "\n\t" + s;
		}
		return returnStr;
	}

	/**********************************************************************
				Internal Methods
	**********************************************************************/
	internal static string GetAppVersion()
	{
		// The Java class name is the package name plus ".SDCActivity"; its static _Instance field
		// supplies the object whose method returns the version string.
		string packageName = SingletonMonoBehaviour<GameStateMachine>.Instance.PackageName + ".SDCActivity";
		using (AndroidJavaClass nativeClass = new AndroidJavaClass(packageName))
		{
			using (AndroidJavaObject nativeObj = nativeClass.GetStatic<AndroidJavaObject>("_Instance"))
			{
				return nativeObj.Call<string>("getApplicationVersion");
			}
		}
	}

	internal static int GetAssetBundleVersion()
	{
		string packageName = SingletonMonoBehaviour<GameStateMachine>.Instance.PackageName + ".SDCActivity";
		using (AndroidJavaClass nativeClass = new AndroidJavaClass(packageName))
		{
			using (AndroidJavaObject nativeObj = nativeClass.GetStatic<AndroidJavaObject>("_Instance"))
			{
				// int.Parse throws FormatException if the native side returns text that is not a
				// whole number.
				return int.Parse(nativeObj.Call<string>("getAssetBundleVersion"));
			}
		}
	}
}

/*
 * Loads Unity asset bundles from local storage and pulls assets out of them, caching each
 * downloaded bundle by name so later requests skip the download. Awake must run before any load,
 * because it picks the screen-size pack subdirectory used in every URL and creates the cache.
 * DoLoadAssets answers batch requests through the callbacks the request carries. DoLoadAsset
 * handles one asset and writes the outcome back into the event it was given. Both are coroutines,
 * so their bodies run only as the returned enumerator is stepped, as StartCoroutine does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AssetLoader : SingletonMonoEventDispatcher<AssetLoader>
{
	#region Constants
	public static readonly ElreviaAssetPacks DEFAULT_PACK = ElreviaAssetPacks.medium;
	#endregion
	
	#region Private Members
	private Dictionary<string,AssetBundle> mLoadedBundles;
	
	private string mAssetPackDirectory;
	#endregion

	#region Constructors
	public AssetLoader()
	{
	}
	#endregion

	#region Public Static Properties
	public static string _AssetBundleBaseURL {
		get{ 
			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				return Application.dataPath + "/AssetBundles/";
			} 
			return "file://" + Application.persistentDataPath + "/AssetBundles/";
		}
	}
	#endregion

	#region Public Properties
	public string AssetBundleBaseURL {
		get{ 
			if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				return Application.dataPath + "/AssetBundles/" + this.AssetPackDirectory;
			} 
			return "file://" + Application.persistentDataPath + "/AssetBundles/" + this.AssetPackDirectory;
		}
	}
	#endregion

	#region Private Properties
	private Dictionary<string,AssetBundle> LoadedBundles
	{
		get { return this.mLoadedBundles; }
		set { this.mLoadedBundles = value; }
	}

	public string AssetPackDirectory
	{
		get { return this.mAssetPackDirectory; }
		private set { this.mAssetPackDirectory = value; }
	}

	#endregion

	#region Initialization
	protected override void Awake()
	{
		base.Awake();
		this.AssetPackDirectory = this.DetermineAssetPackPath();
		this.LoadedBundles = new Dictionary<string, AssetBundle>();
		
	}
	
	private IEnumerator DoLoadAssets(AssetsLoadEvent loadEvent)
	{
		string url = AssetLoader.Instance.AssetBundleBaseURL + loadEvent.BundleName;
		
		AssetBundle bundle = null;
		UnityEngine.Object prefab = null;
		
		if(LoadedBundles.ContainsKey(loadEvent.BundleName))
		{
			bundle = LoadedBundles[loadEvent.BundleName];
		}
		else 
		{
			WWW www = new WWW(url);
			while(!www.isDone)
			{
				yield return www;
			}
			if(www.error == null && www.isDone)
			{
				bundle = www.assetBundle;
				// Checked again because another coroutine may have cached the same bundle while
				// this one yielded on its download, and Add would throw on the duplicate key.
				if(!this.LoadedBundles.ContainsKey(loadEvent.BundleName))
				{
					this.LoadedBundles.Add(loadEvent.BundleName, bundle);	
				}
			}
		}
		
		Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
		if(bundle != null)
		{
			// Names are added even when Load returns null, so any bundle plus a non-empty name
			// list reports LOADED; a repeated name makes Add throw.
			foreach(string assetName in loadEvent.AssetNames)
			{
				prefab = bundle.Load(assetName);
				assets.Add(assetName, prefab);	
			}
		}
		
		if(assets.Count > 0)
		{
			loadEvent.OnLoadedCallback(new AssetsLoadEvent(AssetsLoadEventTypes.LOADED, loadEvent.BundleName, loadEvent.AssetNames, assets, loadEvent.OnLoadedCallback, loadEvent.OnFailedCallback) );
		}
		else
		{
			loadEvent.OnFailedCallback(new AssetsLoadEvent(AssetsLoadEventTypes.FAILED, loadEvent.BundleName, loadEvent.AssetNames, loadEvent.OnLoadedCallback, loadEvent.OnFailedCallback) );
		}
	}	
	#endregion

	#region Private Methods
	/// <summary>
	/// Width must be exactly 540 for large or exactly 480 for medium, while small takes widths 320
	/// to 479. A 480 by 800 screen falls in medium's height range of 725 to 854. A 600 by 1024
	/// screen matches nothing and yields an empty string, so bundles load straight from the
	/// AssetBundles root.
	/// </summary>
	private string DetermineAssetPackPath()
	{
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;
		
		bool large = screenWidth >= 540 && screenWidth <= 540 && screenHeight >= 875 && screenHeight <= 960;
		bool medium = screenWidth >= 480 && screenWidth <= 480 && screenHeight >= 725 && screenHeight <= 854;
		bool small = screenWidth >= 320 && screenWidth < 480 && screenHeight >= 430 && screenHeight <= 480;
		
		if(large)
		{
			return TEventAttribute.GetName(ElreviaAssetPacks.large) + "/";
		}
		else if(medium)
		{
			return TEventAttribute.GetName(ElreviaAssetPacks.medium) + "/";
		}
		else if(small)
		{
			return TEventAttribute.GetName(ElreviaAssetPacks.small) + "/";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Same tests as DetermineAssetPackPath, returning unknown where that method returns an empty
	/// string.
	/// </summary>
	public static ElreviaAssetPacks GetAssetPack()
	{
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;
		
		bool large = screenWidth >= 540 && screenWidth <= 540 && screenHeight >= 875 && screenHeight <= 960;
		bool medium = screenWidth >= 480 && screenWidth <= 480 && screenHeight >= 725 && screenHeight <= 854;
		bool small = screenWidth >= 320 && screenWidth < 480 && screenHeight >= 430 && screenHeight <= 480;
		
		if(large)
		{
			return ElreviaAssetPacks.large;
		}
		else if(medium)
		{
			return ElreviaAssetPacks.medium;
		}
		else if(small)
		{
			return ElreviaAssetPacks.small;
		}
		
		return ElreviaAssetPacks.unknown;
	}
	
	/// <summary>
	/// Hides the popup and quits whatever the button value.
	/// </summary>
	private void OnAssetLoadFailedPopupConfirmed(bool confirmed)
	{
		ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
		popup.Visible = false;
		
		Application.Quit();
	}
	#endregion

	#region Public Methods
	public void Reset()
	{
	}

	/// <summary>
	/// Instead of dispatching, sets loadEvent.Asset and its type, so the caller reads the result
	/// once the coroutine ends.
	/// </summary>
	public IEnumerator DoLoadAsset(AssetLoadEvent loadEvent)
	{
		string sBundle = loadEvent.BundleName;
		string sAsset = loadEvent.AssetName;
		
		string url = AssetLoader.Instance.AssetBundleBaseURL + sBundle;
		
		AssetBundle bundle = null;
		UnityEngine.Object prefab = null;
		
		if(LoadedBundles.ContainsKey(sBundle))
		{
			bundle = LoadedBundles[sBundle];
		}
		else 
		{
			WWW www = new WWW(url);
			while(!www.isDone)
			{
				yield return www;
			}
			if(www.error == null && www.isDone)
			{
				bundle = www.assetBundle;
				if(!this.LoadedBundles.ContainsKey(sBundle))
				{
					this.LoadedBundles.Add(sBundle, bundle);					
				}
			}
			
			// A download error clears the ASSET_VERSION preference, shows the out-of-date popup
			// and then waits forever in ten-second steps. The coroutine never ends and the event
			// is never updated; only the popup's handler, which quits, ends it.
			if(www.error != null)
			{
				PlayerPrefs.DeleteKey("ASSET_VERSION");

				// show something for the failed asset load
				ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;

				popup.Configure(	"Assets are out of date.  Please restart the application with a network connection to update the assets.", 
					"OK", null, OnAssetLoadFailedPopupConfirmed);

				popup.Visible = true;

				while(true)
				{
					yield return new WaitForSeconds(10);
				}

			}
		}
		
		if(bundle != null && prefab == null)
		{
			prefab = bundle.Load(sAsset);
		}
		else if(bundle == null)
		{
			Debug.LogError("Unable to load asset: " +sAsset + ".  Loading of asset bundle: " + sBundle+ " failed!, loading from url: " + url);
			
			// show something for the failed asset load
			ConfirmationPopup popup = SingletonMonoBehaviour<GameStateMachine>.Instance.ConfirmationPopup;
			
			popup.Configure(	"Assets are out of date.  Please restart the application with a network connection to update the assets.", 
				"OK", null, OnAssetLoadFailedPopupConfirmed);
			
			popup.Visible = true;
			
			while(true)
			{
				yield return new WaitForSeconds(10);
			}
			
		}
		
		// A bundle lacking the asset gives null from Load, which marks the event FAILED without
		// any popup.
		if(prefab != null)
		{
			loadEvent.Asset = prefab;
			loadEvent.AssetLoadEventType = AssetLoadEventTypes.LOADED;
		}
		else
		{
			Debug.Log("Failed to load asset: " + sBundle+"."+sAsset);
			loadEvent.Asset = null;
			loadEvent.AssetLoadEventType = AssetLoadEventTypes.FAILED;
		}
	}
	#endregion
	
}

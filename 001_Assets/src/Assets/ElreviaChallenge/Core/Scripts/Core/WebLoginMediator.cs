/*
 * Bridges a native Android web view to the game. LoadUrl and Show/Hide record the desired URL and
 * visibility, and they enable the component so that Update pushes that state to the Java
 * activity's updateWebView each frame. Update first drains the activity's message queue, turning
 * each JSON string into a new-user message that is dispatched as a RESPONSE event. It then clears
 * LoadRequest, so a requested URL is flagged for loading on only one push. Install must run before
 * any of this, since every call goes through the Java class it creates.
 */
using UnityEngine;

public class WebLoginMediator : SingletonMonoEventDispatcher< WebLoginMediator >
{
	//###################################
	// Declarations
	//###################################
	
	private string mLastRequestedUrl;
	private bool mLoadRequest;
	private bool mVisibility;
	private AndroidJavaClass mUnityPlayerClass;
	
	//###################################
	// Properties
	//###################################
	
	private int MessageCount
	{
		// Asks the activity object held in the Java class's static _Instance field how many
		// messages are still queued.
		get {
			int count = 0;
			using( AndroidJavaObject activity = UnityPlayerClass.GetStatic< AndroidJavaObject >( "_Instance" ) )
			{
				count = activity.Call<int>( "GetMessageCount" );
			}
			return count;
		}
	}
	
	private string LastRequestedUrl
	{
		get { return mLastRequestedUrl;	}
		set { mLastRequestedUrl = value; }
	}
	
	private bool LoadRequest
	{
		get { return mLoadRequest;		}
		set { mLoadRequest = value; }
	}
	
	private bool Visibility
	{
		get { return mVisibility;	}
		set { 
			mVisibility = value;
			// Enabling the component drives Update, and hiding disables it, so polling and pushes
			// stop while hidden; the setter also pushes once itself so the change reaches the view
			// at once.
			enabled = value;
			Debug.Log( "WebLoginMediator.Visibility = " + value );
			UpdatePlatform();
		}
	}
	
	private AndroidJavaClass UnityPlayerClass
	{
		get { return mUnityPlayerClass;		}
		set { mUnityPlayerClass = value; }
	}
	
	public string AndroidJoinUrl
	{
		get {
			if( Debug.isDebugBuild )
			{
				return "http://staging.webjoin.example/androidsdc/join?rid=android";
			}
			return "https://webjoin.example/androidsdc/join?rid=android";
		}
	}
	
	
	//###################################
	// Unity Instance Methods
	//###################################
	protected override void Awake()
	{
		base.Awake();
		enabled = false;
		
		mVisibility = false;
		
		
		// The Android bridge is only set up outside the editor; in the editor the whole object is
		// removed.
		if( Application.isEditor )
		{
			Destroy( gameObject );
		}
		else
		{
			Install();
		}
	}
	 
	public void Update()
	{
		UpdateMessagePoll();
		UpdatePlatform();
		
		// Reset after the push so the next frame sends the same URL with the load flag false.
		LoadRequest = false;
	}
	
	public void Install()
	{
		InstallPlatform();
	}

	public void Show()
	{
		Visibility = true;
	}
	
	public void Hide()
	{
		Visibility = false;
	}
	
	public bool IsVisible
	{
		get {
			return Visibility;
		}
	}
	
	public void LoadUrl( string url )
	{
		Debug.Log( "Loading URL: " + url );
		
		
		// Enabled even when hidden, so the next Update delivers the URL together with the current
		// visibility.
		enabled = true;
		LastRequestedUrl = url;
		LoadRequest = true;
		
	}
	
	
	// android
	private void InstallPlatform()
	{
		// The Java class name is the game's package name from GameStateMachine plus
		// ".SDCActivity", so GameStateMachine must already exist.
		string packageName = SingletonMonoBehaviour< GameStateMachine >.Instance.PackageName + ".SDCActivity";
		UnityPlayerClass = new AndroidJavaClass( packageName );
	}
	
	private void UpdatePlatform()
	{
		using( AndroidJavaObject activity = UnityPlayerClass.GetStatic< AndroidJavaObject >( "_Instance" ) )
		{
			// A null URL is sent as an empty string.
			activity.Call( "updateWebView", new object[] {LastRequestedUrl != null ? LastRequestedUrl : string.Empty, LoadRequest, Visibility} );
		}
	}
	

	private void UpdateMessagePoll()
	{
		// Each ProcessMessages call dequeues one message, so this repeats until the activity
		// reports none left.
		while( MessageCount > 0 )
		{
			ProcessMessages();
		}
	}
	
	private void ProcessMessages()
	{
		string data = null;
		ElreviaJSONNewUserMessage message = null;
		
		using( AndroidJavaObject activity = UnityPlayerClass.GetStatic< AndroidJavaObject >( "_Instance" ) )
		{
			data = activity.Call<string>( "DequeueMessage" );
	
			// A null or empty dequeue result dispatches nothing.
			if( data != null && data.Length > 0 )
			{
				System.IO.TextReader textReader = new System.IO.StringReader( data );
				Newtonsoft.Json.JsonTextReader json = new Newtonsoft.Json.JsonTextReader( textReader );
				
				// Advances the reader to the first object start so deserialization begins at the
				// message body.
				while( json.TokenType != Newtonsoft.Json.JsonToken.StartObject )
				{
					json.Read();
				}
				
				message = ElreviaJSONBaseMessage.DeserializeObject( json, data , typeof( ElreviaJSONNewUserMessage ) ) as ElreviaJSONNewUserMessage;
				
				DispatchEvent( new ElreviaJSONEvent( JSONEventTypes.RESPONSE, new ElreviaJSONBaseMessage[] { message } ) );

			}
		}
	}
}

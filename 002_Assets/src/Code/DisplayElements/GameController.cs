using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class GameController : MonoEventDispatcher, IGameController
{
	// Member Variables
	private bool mGameReady;
	private bool mGameOver;
	private int mGameScore;
	private bool mGamePaused;

	// Constructor
	public GameController () : base ()
	{
		// Not ready until Init or ResetGame sets Ready.
		this.Ready = false;
		this.GameOver = false;
		this.Score = 0;
		this.Paused = false;
	}
	
	// Implement Interface Methods
	
	// IGameController
	/// True if the system is finished initializing.
	public bool Ready {
		get {return this.mGameReady;}	
		set {this.mGameReady = value;}
	}	
	/// True if the game has ended.  User cannot control the game in this case.
	public bool GameOver {
		get {return this.mGameOver;}	
		set {this.mGameOver = value;}
	}	
	/// This represents how many points the user has scored since the game started.
	public int Score {
		get {return this.mGameScore;}	
		set {this.mGameScore = value;}
	}	
	///	True if the game is currently paused.
	public bool Paused {
		get {return this.mGamePaused;}	
		set {this.mGamePaused = value;}
	}
	
	// IConfigLoader
	public virtual IEnumerator LoadConfig(System.Xml.XmlNode node)
	{
	    yield return null;
	}
	
	public void Init ()
	{
		this.Ready = true;
	}

	public void ResetGame() 
	{
		this.GameOver = false;
		this.Score = 0;
		this.Paused = false;
		// ResetGame also marks the controller ready; StartGame leaves Ready and Score untouched.
		this.Ready = true;
	}
	
	public virtual void StartGame() 
	{
		this.GameOver = false;
		this.Paused = false;	
	}
	
	public void PauseGame() 
	{
		this.Paused = true;
	}
	
	public void ResumeGame()
	{
		this.Paused = false;
	}
	
	// IDataSource
	public List<string> GetDataKeys ()
	{
		return new List<string>();
	}
	/// Retrieve data used in the game screens.
	public object GetData (string key) 
	{
		// No key is known here; every key returns a marker string naming it rather than null.
		return "UNDEFINED_DATA_KEY: \"" + key + "\"";
	}
	public void SetData(string key, object val) 
	{
		/// Do Nothing
	}
}

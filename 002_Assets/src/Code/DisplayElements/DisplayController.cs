using UnityEngine;


public class DisplayController : DisplayElement, IDisplayController
{
	// Declare Variables

	// Member Variables
	private bool mReady;
	private bool mGameIsOver;

	// Constructor
    public DisplayController() 
    {
        this.Ready = false;
		// Starts as game over, so the user has no control until Init runs.
		this.GameIsOver = true;
	}

	
	// Implement Interface Methods

	// IDisplayController
	/// True if system is done initializing.
	public bool Ready 
	{
		get {return mReady;}
		set {mReady = value;}
	}	
	/// True if user is unable to control the game.
	public bool GameIsOver
	{
		get {return mGameIsOver;}
		set {mGameIsOver = value;}
	}

	public void Init ()
	{
		this.Ready = true;
		this.GameIsOver = false;
	}
}

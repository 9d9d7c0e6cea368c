/*
 * A timed splash screen that counts DisplayTime seconds down in Update once entered. It then sends
 * a CLEAR event targeting m_NextState's GameObject, which empties the state stack and goes to that
 * state. When Skippable is set, a full-screen touch button ends it early.
 */
using UnityEngine;

[RequireComponent( typeof( GUITexture ) )]
public class SplashScreenState : GameState
{
	public GameState m_NextState;
	public float m_DisplayTime;
	public bool m_Skippable;
	
	private float mDisplayTimeRemaining;
	private GUITexture mTexture;
	private TouchButton mSkipButton;
	
	private GameState NextState
	{
		get { return m_NextState;	}
	}
	
	private float DisplayTime
	{
		get { return m_DisplayTime;	}
	}
	
	private bool Skippable
	{
		get { return m_Skippable;	}
	}
	
	private float DisplayTimeRemaining
	{
		get { return mDisplayTimeRemaining;	}
		set { mDisplayTimeRemaining = value; }
	}
	
	private GUITexture Texture
	{
		get { return mTexture;	}
		set { mTexture = value; }
	}
	
	private TouchButton SkipButton
	{
		get { return mSkipButton;	}
		set { mSkipButton = value; }
	}
	
	
	protected override void Awake()
	{
		base.Awake();
		
		if( Skippable )
		{
			SkipButton = gameObject.AddComponent< TouchButton >();
			SkipButton.TouchBounds = new Rect( 0.0f, 0.0f, Screen.width, Screen.height );
		}
		
		Texture = GetComponent< GUITexture >();
		
		// Vertical scale is one minus the width-to-height ratio; for example, 480 by 800 gives 1 -
		// 0.6 = 0.4.
		float screenRatio = 1.0f - ( (float) Screen.width / Screen.height );
		Texture.transform.localScale = new Vector3( 1.0f, screenRatio, 1.0f );
		
		// Disabled until OnEnter so the countdown does not start early.
		enabled = false;
	}
	
	
	private void Update()
	{
		DisplayTimeRemaining -= Time.deltaTime;
		if( DisplayTimeRemaining < 0.0f )
		{
			Complete();
		}
	}
	
	public override void OnEnter( IGameState previous )
	{
		base.OnEnter( previous );
		
		DisplayTimeRemaining = DisplayTime;
		
		if( SkipButton )
		{
			SkipButton.AddEventListener( ButtonEventTypes.ACTIVATED, OnSkip );
		}
		
		enabled = true;
	}
	
	public override bool OnBack( bool button )
	{
		// Refuses the hardware back key but allows other back actions.
		if( !button )
		{
			return true;
		}
		return false;
	}
	
	private void OnSkip( TEvent e )
	{
		Complete();
	}
	
	private void Complete()
	{
		// Disabling stops Update so the timer does not call Complete again.
		enabled = false;
		DispatchEvent( new GameStateMachineEvent( GameStateMachineEventTypes.CLEAR, NextState.gameObject ) );
	}
}

/*
 * A modal yes/no dialog drawn with immediate-mode GUI. Configure stores the message, button labels
 * and callback, and setting Visible enables the component so Unity calls OnGUI and the dialog
 * draws. Pressing a button calls the callback with true or false and then hides the popup.
 * Configure must come before showing, since Draw and the buttons use what it stored.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class ConfirmationPopup : MonoBehaviour
{
	//###################################
	// Editable Properties
	//###################################
	public GUISkin m_Skin;
	
	
	//###################################
	// Declarations
	//###################################
	private string mMessage;
	private string mConfirmLabel;
	private string mCancelLabel;
	/// <summary>
	/// Invoked with true for the confirm button and false for cancel.
	/// </summary>
	private ConfimationCallback mCallback;
	
	
	//###################################
	// Properties
	//###################################
	private GUISkin Skin
	{
		get { return m_Skin;	}
	}
	
	private string Message
	{
		get { return mMessage;	}
		set { mMessage = value; }
	}
	
	private string ConfirmLabel
	{
		get { return mConfirmLabel;	}
		set { mConfirmLabel = value; }
	}
	
	private string CancelLabel
	{
		get { return mCancelLabel;	}
		set { mCancelLabel = value; }
	}
	
	public ConfimationCallback Callback
	{
		get { return mCallback;	}
		private set { mCallback = value; }
	}
	
	public bool Visible
	{
		// Visibility is the component's enabled flag, so OnGUI, and with it all drawing, runs only
		// while visible.
		get { return this.enabled;   }
		set { this.enabled = value;	 }
	}
	
	
	//###################################
	// Unity Monobehaviour Methods
	//###################################
	protected void Awake()
	{
		Visible = false;
	}
	
	protected void OnGUI()
	{
		Draw();
	}
	
	
	//###################################
	// Public Methods
	//###################################
	
	public void Configure( string message, string confirmButton, string cancelButton, ConfimationCallback callback )
	{
		ConfirmLabel = confirmButton;
		CancelLabel = cancelButton;
		
		// Only newlines, spaces and tabs at either end are removed.
		Message = message.Trim( new char[] {'\n', ' ', '\t'} );
		Callback = callback;
	}
	
	
	public void Draw()
	{
		GUI.skin = Skin;
		GUIStyle overlayStyle = Skin.GetStyle( "Overlay" );
		
		// Button height is an eighth of the screen width; for example, 60 pixels on a 480-wide
		// screen.
		float buttonHeight = Screen.width / 8;
		
		// A full-screen box in the Overlay style covers everything behind the dialog.
		GUI.Box( new Rect( 0.0f, 0.0f, Screen.width, Screen.height ), string.Empty, overlayStyle );
		
		GUILayout.BeginArea( new Rect( 10.0f, 0.0f, Screen.width - 20, Screen.height ) );
		
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		
		GUILayout.FlexibleSpace();
		
		// Centered by flexible spaces on both sides, at most 440 wide and at least a fifth of the
		// screen height.
		GUILayout.BeginVertical( GUI.skin.box, GUILayout.MaxWidth( 440.0f ), GUILayout.MinHeight( Screen.height / 5 ) );
		
		GUILayout.FlexibleSpace();
		GUILayout.Label( Message );
		GUILayout.Space( 20.0f );
		GUILayout.BeginHorizontal();
		
		if( GUILayout.Button( ConfirmLabel, GUILayout.MaxHeight( buttonHeight ) ) )
		{
			OnConfirm();
		}
		
		// The cancel button is drawn only for a non-empty label; otherwise the dialog has a single
		// button.
		if( CancelLabel != null && CancelLabel.Length > 0 && GUILayout.Button( CancelLabel, GUILayout.MaxHeight( buttonHeight ) ) )
		{
			OnCancel();
		}
		
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
		
		// Clears the skin so other OnGUI code does not draw with it.
		GUI.skin = null;
	}
	
	private void OnConfirm()
	{
		// The callback runs before the popup hides, so it still sees Visible as true.
		Callback( true );
		Visible = false;
	}
	
	private void OnCancel()
	{
		Callback( false );
		Visible = false;
	}
}

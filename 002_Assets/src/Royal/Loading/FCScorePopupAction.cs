/*
 * Turns a point value into a floating score popup. When attached to a DisplayElement it dispatches
 * a yellow FloatingTextEvent of the points at the element's position, then removes itself under
 * ACTION. Any other display element is ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FCScorePopupAction : EventDispatcher, IActionElement, ISpriteManaged
{
	public static string ACTION = "FCScorePopupAction.ACTION";
	
	private int mPoints;
	
	public FCScorePopupAction( int points )
	{ 
		Points = points;
	}
	
	private int Points { get { return mPoints; } set { mPoints = value; } }
	
	public GameObject OwningGameObject
	{
		get { return null; }
	}
	
	public IEnumerator SetSpriteManager( Dictionary<string, SpriteManager> managers )
	{
		yield return new WaitForEndOfFrame();
	}
	
	public void Attach( IDisplayElement ide )
	{
		DisplayElement de = ide as DisplayElement;
		
		if( de != null )
		{
			string points = Points + "";
				
			// The upward offset uses integer division, for example 600/8 = 75 on a 600-pixel-high
			// screen.
			DispatchEvent( new FloatingTextEvent( points, Color.yellow, de.Transform.position, 1.0f, new Vector3(0.0f,Screen.height/8,0.0f) ) );
	        ide.RemoveAction( ACTION, this );
		}
	}
	
	public void Remove( IDisplayElement ide )
	{
	}
	
	public void Invoke()
	{ Invoke( null ); }
	
	public void Invoke( object args )
	{
	}
}

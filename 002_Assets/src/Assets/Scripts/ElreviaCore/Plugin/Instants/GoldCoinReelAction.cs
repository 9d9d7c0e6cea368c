/*
 * GoldCoinReelAction ties a gold coin icon to one reel cell. Attach registers the icon under the
 * "GOLD_COIN" state that GoldCoinSpinMod sets on a reel. Invoke then hooks OnReelSpinStop to the
 * cell's SHOW action, so Attach must run first or Target is null. When the reel shows, it awards
 * GoldCoinSpinMod.BONUS_POINTS, plays the "GOLD_COIN" sound, floats the formatted score and
 * deactivates the cell.
 */
using UnityEngine;

public class GoldCoinReelAction : EventDispatcher, IActionElement, ISpriteManaged 
{
    private IReelCell mTarget = null;
    private GameObject mIconGameObject = null;
    private PluginIcon mIcon = null;
	private GoldCoin mPlug = null;

    public GoldCoinReelAction(GameObject iconGO, GoldCoin plug)
	{
        Target = null;
        IconGameObject = iconGO;
        Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
		Plug = plug;
    }

    #region Properties

    private IReelCell Target
	{
		get { return mTarget; }
		set { mTarget = value; }
	}

	private GameObject IconGameObject
	{
		get { return mIconGameObject; }
		set { mIconGameObject = value; }
	}

	private PluginIcon Icon
	{
		get { return mIcon; }
		set { mIcon = value; }
	}

	private GoldCoin Plug
	{
		get { return mPlug; }
		set { mPlug = value; }
	}

	#endregion

	#region ISpriteManaged members [properties] 

	public GameObject OwningGameObject
	{
		get { return IconGameObject; }
	}

	#endregion

	#region ISpriteManaged members [methods] 

	/// <summary>
	/// Registers the icon sprite with the manager keyed by its tag; without such a manager the
	/// sprite stays as it is.
	/// </summary>
	public System.Collections.IEnumerator SetSpriteManager( System.Collections.Generic.Dictionary<string, SpriteManager> managers )
	{
		if( managers.ContainsKey( Icon.Icon.tag ) )
		{
			Icon.Icon.enabled = true;
			managers[ Icon.Icon.tag ].AddSprite( Icon.Icon );
		}

		yield return new WaitForEndOfFrame();
	}

	#endregion
    #region Actions

    public void Attach( IDisplayElement ide )
    {
        Target = ide as IReelCell;
        if( Target != null )
		{
            Target.AddState("GOLD_COIN", Icon);
        }
    }

    public void Remove(IDisplayElement ide)
    {
        //no need to do anything here yet.
    }

    public void Invoke()
    {
        Invoke(null);
    }

    public void Invoke(object args)
    {
        Target.AttachAction(DisplayActionTypes.SHOW, new ReelShowListener( OnReelSpinStop ));
    }

    private void OnReelSpinStop(object args)
    {
		// The -1 column and row arguments tie the score change to no particular cell.
		DispatchEvent( new ElreviaEvent( ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, GoldCoinSpinMod.BONUS_POINTS ) );

		DispatchEvent( new SoundEvent( SoundEventTypes.PLAY, "GOLD_COIN" ) );

		// The floating text needs the cell to be a DisplayElement with a transform; the bonus and
		// sound are dispatched either way.
		Transform t = (Target as DisplayElement).Transform;
		if( t != null )
		{
			string scoreString = Plug.GetScoreString( GoldCoinSpinMod.BONUS_POINTS );
			// The text starts at the cell and moves up by an eighth of the screen height over 1
			// second.
			DispatchEvent( new FloatingTextEvent( scoreString, Color.yellow, t.position, 1.0f, new Vector3( 0, Screen.height / 8, 0 ) ) );
		}

		// The cell is set inactive 0.25 s after the bonus, so the coin shows briefly first.
		DispatchEvent( new DisplayEvent( DisplayEventTypes.SETPROP, Target.ID, "active", false ), 0.25f );
	}

    #endregion
}

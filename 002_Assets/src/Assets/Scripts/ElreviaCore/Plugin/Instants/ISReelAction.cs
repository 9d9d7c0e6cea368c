/*
 * ISReelAction attaches one instant-reel icon to one reel cell under a state name,
 * "INSTANT_ELREVIA" as InstantSlingos creates it. When ISSpinMod sets that state on a reel, the
 * cell can show this icon. Invoke hooks OnReelSpinStop to the cell's SHOW action, which plays the
 * named sound. The queue and timing are handled by InstantSlingos, not here.
 */
using UnityEngine;

public class ISReelAction : EventDispatcher, IActionElement, ISpriteManaged 
{
    private IReelCell mTarget = null;
    private GameObject mIconGameObject = null;
    private PluginIcon mIcon = null;
	private string mName;
	private string mSound;
	private int mReelId;
	private IElreviaGameCore mGame;
	private InstantSlingos mPlug = null;

    /// <summary>
    /// name is the reel state the icon is registered under, and sound is a sound name registered
    /// elsewhere, such as "INSTANTS_SND".
    /// </summary>
    public ISReelAction(GameObject iconGO, string name, string sound, int reelId, InstantSlingos plug)
	{
        Target = null;
        IconGameObject = iconGO;
        Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
        Name = name;
        Sound = sound;
        ReelId = reelId;
        Game = null;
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

	private string Name
	{
		get { return mName; }
		set { mName = value; }
	}

	private string Sound
	{
		get { return mSound; }
		set { mSound = value; }
	}

	private int ReelId
	{
		get { return mReelId; }
		set { mReelId = value; }
	}

	private IElreviaGameCore Game
	{
		get { return mGame; }
		set { mGame = value; }
	}

	private InstantSlingos Plug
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
	/// Adds the icon sprite to the manager keyed by its tag and enables it; with no matching
	/// manager nothing changes.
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
        // Non-reel elements leave Target null; Invoke after such an Attach would fail.
        Target = ide as IReelCell;
        if( Target != null )
		{
            Target.AddState(Name, Icon);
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
        // Needs a successful Attach first, since Target is dereferenced here.
        Target.AttachAction(DisplayActionTypes.SHOW, new ReelShowListener( OnReelSpinStop ));
    }

    public void OnReelSpinStop(object args)
	{
		// A null sound name makes the stop silent.
		if( Sound != null )
		{
			DispatchEvent( new SoundEvent( SoundEventTypes.PLAY, Sound ) );
		}
    }

    #endregion
}

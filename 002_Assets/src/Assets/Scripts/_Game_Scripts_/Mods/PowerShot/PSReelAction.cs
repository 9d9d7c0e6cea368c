/*
 * Reel-cell action for Power Shot that shows a named icon state on a reel and can play a sound
 * when that reel next stops and shows. The icon comes from the PluginIcon component of the given
 * object, and SetSpriteManager registers its sprite with the manager keyed by the sprite's tag.
 * Attach stores the reel cell and adds the icon under Name. Invoke subscribes OnReelSpinStop to
 * the cell's SHOW action, so it needs an earlier Attach to a reel cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PSReelAction : EventDispatcher, IActionElement, ISpriteManaged
{
	#region -- Members --
	private IReelCell mTarget;
	private GameObject mIconGameObject;
	private PluginIcon mIcon;
	private string mName;
	private string mSound;
	#endregion

	public PSReelAction(GameObject iconGO, string name, string sound)
	{
		Target = null;
		IconGameObject = iconGO;
		Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
		Name = name;
		Sound = sound;
	}

	#region -- Properties --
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
	private PluginIcon Icon {
		get { return mIcon; }
		set { mIcon = value; }
	}
	private string Name {
		get { return mName; }
		set { mName = value; }
	}
	private string Sound {
		get { return mSound; }
		set { mSound = value; }
	}
	#endregion

	#region -- IReelActionElement Implementation --
	// IActionElement, ISpriteManaged
	public GameObject OwningGameObject
	{
		get { return IconGameObject; }
	}
	public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
	{
		if (managers.ContainsKey(Icon.Icon.tag))
		{
			Icon.Icon.enabled = true;
			managers[Icon.Icon.tag].AddSprite(Icon.Icon);
		}
		yield return new WaitForEndOfFrame();
	}
	public void Attach(IDisplayElement ide)
	{
		Target = ide as IReelCell;
		// Name is also the reel state key, so it has to equal the state string the spin module
		// writes, such as "POWERSHOT".
		if (Target != null)
			Target.AddState(Name, Icon);
	}
	public void Remove(IDisplayElement ide)
	{
	}
	public void Invoke()
	{
		Invoke(null);
	}
	public void Invoke(object args)
	{
		Target.AttachAction(DisplayActionTypes.SHOW,
		                                         new ReelShowListener(new FunctionCallbackEventCallback(OnReelSpinStop)));
	}
	private void OnReelSpinStop(object args)
	{
		// A null Sound, which PowerShot passes, makes the stop callback do nothing.
		if (Sound != null)
			DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, Sound));
	}
	#endregion
}

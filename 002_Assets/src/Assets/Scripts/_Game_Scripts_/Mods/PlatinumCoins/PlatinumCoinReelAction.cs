/*
 * Reel-cell action that shows a platinum coin icon on one reel and awards a fixed bonus once that
 * reel stops and shows. The constructor takes the PluginIcon component from the supplied object.
 * SetSpriteManager hands the icon's sprite to the manager that matches the sprite's tag. Attach
 * binds the action to a reel cell and registers the icon as that cell's "PLATINUM_COIN" state.
 * Invoke then hooks OnReelSpinStop to the cell's SHOW action, so Attach must run before Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatinumCoinReelAction : EventDispatcher, IActionElement, ISpriteManaged
{
	#region -- Members --
	private IReelCell mTarget;
	private GameObject mIconGameObject;
	private PluginIcon mIcon;
	private string mFont;
	private PlatinumCoin mPlug;
	#endregion

	public PlatinumCoinReelAction(GameObject iconGO, string font, PlatinumCoin plug)
	{
		Target = null;
		IconGameObject = iconGO;
		Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
		Font = font;
		Plug = plug;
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
	private PluginIcon Icon
	{
		get { return mIcon; }
		set { mIcon = value; }
	}
	private string Font
	{
		get { return mFont; }
		set { mFont = value; }
	}
	private PlatinumCoin Plug {
		get { return mPlug; }
		set { mPlug = value; }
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
		// The sprite is enabled and added only when a manager exists for its tag; the coroutine
		// waits one frame either way.
		if (managers.ContainsKey(Icon.Icon.tag))
		{
			Icon.Icon.enabled = true;
			managers[Icon.Icon.tag].AddSprite(Icon.Icon);
		}
		yield return new WaitForEndOfFrame();
	}
	public void Attach(IDisplayElement ide)
	{
		// Any element that is not a reel cell leaves Target null, and no state is added.
		Target = ide as IReelCell;
		if (Target != null)
		{
			Target.AddState("PLATINUM_COIN", Icon);
		}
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
	public void OnReelSpinStop(object args)
	{
		// The bonus comes from PlatinumCoinSpinMod.BONUS_POINTS, a mutable static, so changing it
		// alters both the score change and the floating text.
		DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, PlatinumCoinSpinMod.BONUS_POINTS));
		DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "GOLD_COIN"));
		Transform targetTransform = (Target as DisplayElement).Transform;
		string points = Plug.GetScoreString(PlatinumCoinSpinMod.BONUS_POINTS);
		// The text drifts up by Screen.height / 8 using integer division, for example 135 pixels
		// on a 1080-pixel screen.
		DispatchEvent(new FloatingTextEvent(points, Color.yellow, targetTransform.position, 1, new Vector3(0, Screen.height / 8, 0)));
		// The reel is set inactive 0.25 seconds after the score, sound and text events have been
		// sent.
		DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, Target.ID, "active", false), 0.25f);
	}
	#endregion
}

/*
 * Reel-side action for the extra coin. Attach registers the icon as the reel cell's "XTRA_COIN"
 * state. Invoke attaches a SHOW listener to that cell. When the reel shows, OnReelSpinStop adds
 * the static bonus to the score, plays the sound, floats the formatted amount in yellow and sets
 * the cell's "active" property to false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class XtraCoinReelAction : EventDispatcher, IActionElement, ISpriteManaged {
private IReelCell mTarget;
private GameObject mIconGameObject;
private PluginIcon mIcon;
private XtraCoin mPlugin;

public XtraCoinReelAction(GameObject iconGO, XtraCoin plugin) {
Target = null;
IconGameObject = iconGO;
Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
Plugin = plugin;
}

private IReelCell Target {
get { return mTarget; }
set { mTarget = value; }
}
private GameObject IconGameObject {
get { return mIconGameObject; }
set { mIconGameObject = value; }
}
private PluginIcon Icon {
get { return mIcon; }
set { mIcon = value; }
}

private XtraCoin Plugin {
get { return mPlugin; }
set { mPlugin = value; }
}
#region IActionElement Members

public GameObject OwningGameObject {
get { return IconGameObject; }
}

public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
if (managers.ContainsKey(Icon.Icon.tag)) {
Icon.Icon.enabled = true;
managers[Icon.Icon.tag].AddSprite(Icon.Icon);
}

yield return new WaitForEndOfFrame();
}

public void Attach(IDisplayElement ide) {
// A target that is not an IReelCell leaves Target null and adds no state.
Target = ide as IReelCell;
if (Target != null) {
Target.AddState("XTRA_COIN", Icon);
}
}

public void Remove(IDisplayElement ide) {

}

public void Invoke() {
Invoke(null);
}

public void Invoke(object args) {
// A new SHOW listener is attached on every call.
Target.AttachAction(DisplayActionTypes.SHOW, new ReelShowListener(OnReelSpinStop));
}

public void OnReelSpinStop(object args)
{
DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, XtraCoinSpinMod.BONUS_POINTS));
DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "XTRA_COIN"));
Transform t = ((Target as DisplayElement).Transform);

if(t != null)
{
// The amount is formatted through the plugin, so it shows as a plain number until the game has
// started.
string scoreString = Plugin.GetScoreString(XtraCoinSpinMod.BONUS_POINTS);
DispatchEvent(new FloatingTextEvent(scoreString, Color.yellow,
    t.position, 1.0f, new Vector3(0.0f, Screen.height / 8, 0.0f)));

}
    DispatchEvent(new DisplayEvent(DisplayEventTypes.SETPROP, Target.ID, "active", false), 0.25f);
}
#endregion
}

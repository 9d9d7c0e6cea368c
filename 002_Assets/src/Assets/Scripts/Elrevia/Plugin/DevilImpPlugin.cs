/*
 * Places one devil imp on a random cell of the game matrix at each game start and holds the tuning
 * values its cell action reads. Awake sets defaults, creates the shared cell icon and, when both
 * prefabs are assigned, a tooltip and a bubble icon. It also listens for START and SPIN_DONE and
 * then disables the component. LoadConfig overrides the defaults from XML param elements.
 * OnStartGame resets the spin count, empties the chosen cell and dispatches an ATTACH event
 * carrying a new DevilImpCellAction. Each SPIN_DONE increments Spin, which lowers MatchValue when
 * a decay is configured.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class DevilImpPlugin : MonoEventDispatcher, IPlugin, ISpriteManaged {
protected static readonly string XML_NODE_PARAM = "param";
protected static readonly string XML_ATTRIBUTE_NAME = "name";
protected static readonly string XML_ATTRIBUTE_VALUE = "value";
protected static readonly string XML_ATTRIBUTE_TYPE = "type";

public PluginIcon cellIconPrefab;
public BubbleIcon bubbleIconPrefab;
public Tooltip tooltipPrefab;

private Tooltip mTooltip;

private PluginIcon CellIconPrefab {
get { return cellIconPrefab; }
set { cellIconPrefab = value; }
}

private PluginIcon mCellIcon;

private PluginIcon CellIcon {
get { return mCellIcon; }
set { mCellIcon = value; }
}

public BubbleIcon BubbleIconPrefab {
get { return bubbleIconPrefab; }
set { bubbleIconPrefab = value; }
}

private Tooltip TooltipPrefab {
get { return tooltipPrefab; }
set { tooltipPrefab = value; }
}

private Tooltip Tooltip {
get { return mTooltip; }
set { mTooltip = value; }
}

private int mMatchValue;

/// <summary>
/// A DecayValue of zero or less returns the base value unchanged. Flat mode example: base 1000,
/// DecayValue 50, Spin 4 gives 1000 - 200 = 800. The result is clamped at 0.
/// </summary>
public int MatchValue {
get {
if(DecayValue <= 0)
{
return mMatchValue;
}
if(DecayPercent)
{
// Integer math multiplies before dividing by 100, so truncation happens once. For example, base
// 1000, DecayValue 5 and Spin 4 give 1000 - 20000/100 = 800.
return Mathf.Max(0, mMatchValue - mMatchValue*DecayValue*Spin/100);
}
return Mathf.Max(0, mMatchValue - DecayValue*Spin);
}
private set { mMatchValue = value; }
}

private bool mMatchPercent;

public bool MatchPercent {
get { return mMatchPercent; }
private set { mMatchPercent = value; }
}

private int mDecayValue;

private int DecayValue {
get { return mDecayValue; }
set { mDecayValue = value; }
}

private bool mDecayPercent;

private bool DecayPercent {
get { return mDecayPercent; }
set { mDecayPercent = value; }
}

private float mStealValue;

public float StealValue {
get { return mStealValue; }
private set { mStealValue = value; }
}

private bool mStealPercent;

public bool StealPercent {
get { return mStealPercent; }
private set { mStealPercent = value; }
}

private int mSpin;

public int Spin {
get { return mSpin; }
private set { mSpin = value; }
}

// bubble icon prefab
private BubbleIcon mBubbleIcon;

private BubbleIcon BubbleIcon {
get { return mBubbleIcon; }
set { mBubbleIcon = value; }
}

#region Unity Overrides

protected override void Awake() {
base.Awake();
Tooltip = null;
MatchValue = 1000;
MatchPercent = false;
DecayValue = 0;
DecayPercent = false;
StealValue = 2000;
StealPercent = false;
Spin = 0;
// instantiate a reel icon so that we can manage its sprite and cloning
CellIcon = Instantiate(CellIconPrefab) as PluginIcon;
// make sure that the prefab behaviors were added from the inspector
if (TooltipPrefab != null && BubbleIconPrefab != null) {
// instantiate the tooltip prefab
Tooltip = Instantiate(TooltipPrefab) as Tooltip;
// the name should be what our xml node is so we don't need to IssuePluginInfo in LoadConfig. this seems more efficient that way.
Tooltip.Transform.parent = Transform;
Tooltip.name = "tooltip";
Tooltip.Hide();
BubbleIcon = Instantiate(BubbleIconPrefab) as BubbleIcon;
BubbleIcon.Transform.parent = Transform;
BubbleIcon.AddEventListener(ButtonEventTypes.ACTIVATED, ShowTooltip);
BubbleIcon.AddEventListener(ButtonEventTypes.UP, HideTooltip);
}

AddEventListener(ElreviaEventTypes.START, OnStartGame);

AddEventListener(ElreviaEventTypes.SPIN_DONE, OnSpinDone);

// turn off this module, we don't want any activity to occur until LoadConfig is completed and we have all the stuff set
enabled = false;

}

#endregion

#region Events

/// <summary>
/// This counter drives the MatchValue decay and is reset to 0 at each START.
/// </summary>
private void OnSpinDone(TEvent evt)
{
Spin++;
}

#endregion
#region IPlugin Members

private void OnStartGame(TEvent e) {
ElreviaEvent evt = e as ElreviaEvent;
Spin = 0;

// Unity's Random.value can return 1.0, so the index is clamped. With a width of 5, 1.0 floors to 5
// and becomes 4.
int x = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * evt.Game.Matrix.Width), evt.Game.Matrix.Width - 1);
int y = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * evt.Game.Matrix.Height), evt.Game.Matrix.Height - 1);
// The key names the target cell by column and row, for example "matrix.2.3".
string key = "matrix." + x + "." + y;
string val = "DEVIL_IMP";
// The cell is emptied before the ATTACH event is sent. Attach in the cell action sets EMPTY_VALUE
// again.
evt.Game.Matrix.Cell[x][y].Value = GameMatrix.EMPTY_VALUE;

// set our action for the instance
DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, key, val,
new DevilImpCellAction(CellIcon.gameObject, val, evt.Game, this)));

}
private void ShowTooltip(TEvent e) {
Vector3 screenPos = BubbleIcon.Transform.position;
// The tooltip is anchored half the bubble's height above the bubble's position.
screenPos.y += BubbleIcon.Height / 2.0f;

Tooltip.Show(screenPos);
}

private void HideTooltip(TEvent evt) {
Tooltip.Hide();
}

public IEnumerator LoadConfig(XmlNode node) {
XmlElement element = node as XmlElement;
XmlNodeList parameters = element.GetElementsByTagName(XML_NODE_PARAM);
for (int i = 0; i < parameters.Count; i++) {
XmlElement param = parameters[i] as XmlElement;
// A param missing either attribute is skipped, and unknown names fall through the switch
// unchanged.
if(!param.HasAttribute(XML_ATTRIBUTE_NAME)) { continue; }
if(!param.HasAttribute(XML_ATTRIBUTE_VALUE)) { continue; }

string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);
switch (name) {
case "tooltip":
if (Tooltip != null) {
Tooltip.LoadConfig(param);
}
break;
case "matchvalue":
int matchVal;
// If the value does not parse, the previous value is kept. The type attribute is still applied,
// and any type other than "percent" (case-insensitive) switches percent mode off.
if(int.TryParse(value, out matchVal)) {
MatchValue = matchVal;
}
if(param.HasAttribute(XML_ATTRIBUTE_TYPE)) {
string type = param.GetAttribute(XML_ATTRIBUTE_TYPE);
MatchPercent = type.ToLower().Equals("percent");
}
break;
case "decayvalue":
int decVal;
if(int.TryParse(value, out decVal)) {
DecayValue = decVal;
}
if(param.HasAttribute(XML_ATTRIBUTE_TYPE)) {
string type = param.GetAttribute(XML_ATTRIBUTE_TYPE);
DecayPercent = type.ToLower().Equals("percent");
}
break;
case "stealvalue":
int stealVal;
if(int.TryParse(value, out stealVal)) {
// The value is parsed as an integer even though StealValue is a float, so "2.5" fails and the old
// value stays.
StealValue = stealVal;
}
if(param.HasAttribute(XML_ATTRIBUTE_TYPE)) {
string type = param.GetAttribute(XML_ATTRIBUTE_TYPE);
StealPercent = type.ToLower().Equals("percent");
}
break;

}
}

yield return new WaitForEndOfFrame();
}

public object GetModuleByName(string name) {
// The method returns data only for "bubbleicon" and only when the bubble exists. In that case the
// tooltip exists too, because both are created together in Awake.
if (name.Equals("bubbleicon")) {
if(BubbleIcon != null) {
Dictionary<string, object> data = new Dictionary<string, object>();

data.Add("icon", BubbleIcon);
data.Add("tooltip", Tooltip);
return data;
}
}
return null;
}

public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
// The bubble sprite is registered and then hidden. The cell icon is registered but not hidden. The
// tooltip's own registration runs on the AssetLoader and is awaited before the final frame wait.
if (BubbleIcon != null && managers.ContainsKey(BubbleIcon.IconSprite.tag)) {
BubbleIcon.IconSprite.enabled = true;
managers[BubbleIcon.IconSprite.tag].AddSprite(BubbleIcon.IconSprite);
BubbleIcon.Visible = false;
}

if(managers.ContainsKey(CellIcon.Icon.tag)) {
CellIcon.Icon.enabled = true;
managers[CellIcon.Icon.tag].AddSprite(CellIcon.Icon);
}

if (Tooltip != null) {
yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
}

yield return new WaitForEndOfFrame();
}

#endregion
}

/// <summary>
/// The Action element for the DevilImp.
/// </summary>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Action attached to one matrix cell for the devil imp. It parents the shared icon under the cell
/// and hooks the cell's MATCH action. When invoked, by a match or at game over, it unhooks itself
/// and subtracts score.
/// </summary>
public class DevilImpCellAction : EventDispatcher, IActionElement, ISpriteManaged
{
private IDisplayElement mTarget;
private GameObject mIconGameObject;
private PluginIcon mIcon;
private string mName;
private IElreviaGameCore mGame;
private DevilImpPlugin mPlugin;
private IActionElement mMatchHandler;

public DevilImpCellAction(GameObject iconGO, string name, IElreviaGameCore game, DevilImpPlugin plug)
{
Target = null;
IconGameObject = iconGO;
Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
Name = name;
Plugin = plug;
Game = game;
// The handler is created once and kept, so the same object attached to MATCH in Attach is the one
// passed to RemoveAction in Invoke.
MatchHandler = new CellMatchHandler(game, name, plug, this);
}

private IDisplayElement Target {
get { return mTarget; }
set { mTarget = value; }
}
private GameObject IconGameObject {
get { return mIconGameObject; }
set { mIconGameObject = value; }
}
public PluginIcon Icon {
get { return mIcon; }
private set { mIcon = value; }
}
private string Name {
get { return mName; }
set { mName = value; }
}
private IElreviaGameCore Game {
get { return mGame; }
set { mGame = value; }
}
private DevilImpPlugin Plugin {
get { return mPlugin; }
set { mPlugin = value; }
}

private IActionElement MatchHandler {
get { return mMatchHandler; }
set { mMatchHandler = value; }
}

#region Events

/// <summary>
/// Registered in Attach and removed at the start of Invoke. It asks the cell to run the action
/// stored under this action's Name.
/// </summary>
private void OnGameOver(TEvent e)
{
Target.InvokeAction(Name);
}

#endregion
#region IActionElement Members

public GameObject OwningGameObject {
// Returns null because the icon belongs to the cell's GameObject once Attach runs.
get { return null; }
}

public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
{
// The sprite is registered and shown only if a manager exists for its tag; otherwise nothing
// changes.
if (managers.ContainsKey(Icon.Icon.tag)) {
Icon.Icon.enabled = true;
managers[Icon.Icon.tag].AddSprite(Icon.Icon);
Icon.Icon.Hide(false);
}

yield return new WaitForEndOfFrame();
}

public void Attach(IDisplayElement ide)
{
Target = ide;
Cell cell = Target as Cell;
GameObject cellGO = cell.GameObject;
if(cellGO != null)
{
Icon.name = Name;
Icon.Transform.parent = cellGO.transform;
// The icon sits at 0,0 under the cell's transform, so it follows the cell.
Icon.X = 0f;
Icon.Y = 0f;
Icon.Visible = true;
}

// add the actual hook to the cell that we will respond to attempts to match
if(cell != null)
{
// The cell is emptied before the MATCH hook is added, so it holds no regular value while the imp
// occupies it.
cell.Value = GameMatrix.EMPTY_VALUE;
cell.AttachAction(Cell.MATCH, MatchHandler);
}
// add a listener for game over
AddEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);

}

public void Invoke()
{
Invoke(null);
}

public void Invoke(object args)
{
// Removing the game-over listener first means a later GAME_OVER cannot invoke the action again
// after a match has already done so.
RemoveEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);

Cell cell = Target as Cell;

if(cell != null)
{
cell.Enable = false;
cell.RemoveAction(Cell.MATCH, MatchHandler);
}
// With the flat default of 2000, 2000 points are stolen. In percent mode, a StealValue of 10 and a
// score of 5000 give floor(0.10 * 5000) = 500. The amount is dispatched as a negative
// SCORE_CHANGE.
int stealValue = Mathf.RoundToInt(Plugin.StealValue);
if(Plugin.StealPercent)
{
stealValue = Mathf.FloorToInt((stealValue/100f) * Game.CurrentScore);

}
DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, -stealValue));
Transform t = cell.Transform;

if(t != null)
{

// The floating text shows the raw positive amount in red, without passing it through
// GetScoreString.
string scoreString = stealValue + "";
DispatchEvent(new FloatingTextEvent(scoreString, Color.red,
    t.position, 1.0f, new Vector3(0.0f, Screen.height / 8, 0.0f)), 0.4f);

// The action is removed from the cell under its own Name only when the cell has a transform.
cell.RemoveAction(Name, this);
}
}

public void Remove(IDisplayElement ide)
{

}
#endregion

public string GetScoreString(int x)
{
    // This branch returns the bare number when no game is set. Otherwise, the pieces from the
    // game's score module are joined in order.
    if(Game == null)
    {
        return x + "";
    }

    string retVal = string.Empty;
    List<string> pieces = Game.ScoreMod.Flavor(x);
    foreach(string piece in pieces)
    {
        retVal += piece;
    }

    return retVal;
}
}

/*
 * Marks one matrix cell as part of the active pattern. PatternsPlugin creates one per pattern
 * cell, with a glow icon already instantiated, and attaches it under Cell.MATCH. Attach parents
 * the glow to the cell, shows it, and attaches a PatternAnimationAction under
 * "PATTERN_MATCH_ANIMATION" for the plugin to invoke. The action is detached on game over or by
 * the animation action once the pattern completes, and Remove destroys the glow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////////////
//Sprites:
//              pattern_match_glow
/////////////////////////////////////////////////////////////////////////////////

public class PatternMatchAction : EventDispatcher, IActionElement, ISpriteManaged
{
    #region Members

    private IDisplayElement mTarget;
    private IElreviaGameCore mGame;
    private PatternsPlugin mPlug;
    private Stack<Color> mFilterStack;
    private IActionElement mAnimAction;
    private GameObject mPatternGlowGameObject;
    private PluginIcon mPatternGlow;

    #endregion
    #region Constructors

    /// <summary>
    /// iconGO must carry a PluginIcon component; its glow is hidden until Attach.
    /// </summary>
    public PatternMatchAction(IElreviaGameCore game, PatternsPlugin plug, GameObject iconGO)
    {
        Target = null;
        Plug = plug;
        Game = game;
        FilterStack = new Stack<Color>();
        // The animation action gets a reference back to this object so it can detach it after
        // playing.
        AnimAction = new PatternAnimationAction(game, plug, this);

        PatternGlowGameObject = iconGO;
        PatternGlow = iconGO.GetComponent(typeof(PluginIcon)) as PluginIcon;
        PatternGlow.Visible = false;
    }

    #endregion
    #region Accessors

    #region Target

    private IDisplayElement Target
    {
        get { return mTarget; }
        set { mTarget = value; }
    }

    #endregion
    #region Game

    private IElreviaGameCore Game
    {
        get { return mGame; }
        set { mGame = value; }
    }

    #endregion
    #region Plug

    private PatternsPlugin Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
    }

    #endregion
    #region Filter Stack

    private Stack<UnityEngine.Color> FilterStack
    {
        get { return mFilterStack; }
        set { mFilterStack = value; }
    }

    #endregion
    #region Anim Action

    private IActionElement AnimAction
    {
        get { return mAnimAction; }
        set { mAnimAction = value; }
    }

    #endregion
    #region Pattern Glow Game Object

    private GameObject PatternGlowGameObject
    {
        get { return mPatternGlowGameObject; }
        set { mPatternGlowGameObject = value; }
    }

    #endregion
    #region Pattern Glow

    private PluginIcon PatternGlow
    {
        get { return mPatternGlow; }
        set { mPatternGlow = value; }
    }

    #endregion
    #region Owning GO

    /// <summary>
    /// Reports the glow object as the GameObject this action owns.
    /// </summary>
    public GameObject OwningGameObject
    {
        get { return PatternGlowGameObject; }
    }

    #endregion

    #endregion
    #region Publics

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        Debug.Log(":::::::::::::::::::::HEREH:::::::::::::::::::::::::::");
        // The glow sprite joins only the manager keyed by its own tag; if none matches, it is left
        // as is.
        if (managers.ContainsKey(PatternGlow.Icon.tag))
        {
            PatternGlow.Icon.enabled = true;
            managers[PatternGlow.Icon.tag].AddSprite(PatternGlow.Icon);
        }
        yield return new WaitForEndOfFrame();
    }

    #region IActionElement

    #region Attach

    public void Attach(IDisplayElement ide)
    {
        Target = ide;
        // ide must be a Cell, since its Transform is read straight away.
        Cell cell = Target as Cell;
        Transform t = cell.Transform;

        if (t != null)
        {
            PatternGlow.name = "pattern_match_glow";

            ////Attach the Pattern Glow effect to the transform of the Cell
            PatternGlow.Transform.parent = t;
            // Local X and Y of 0 centre the glow on its cell.
            PatternGlow.X = 0;
            PatternGlow.Y = 0;
            PatternGlow.Visible = false;
        }

        AddEventListener(ElreviaEventTypes.GAME_OVER, this.OnGameOver);
        AddEventListener(ElreviaEventTypes.START_SPIN, this.OnStartSpin);
        // Called directly so the glow becomes visible as soon as it is attached, not only at the
        // next spin.
        OnStartSpin(null);

        // Registers the animation on the same cell, so the "matrix.c.r" INVOKE sent by
        // PatternsPlugin reaches it.
        Target.AttachAction("PATTERN_MATCH_ANIMATION", AnimAction);
    }

    #endregion
    #region Invoke

    public void Invoke()
    {
        Invoke(null);
    }

    /// <summary>
    /// Does nothing; all visible work happens in Attach, the spin listener and the animation
    /// action.
    /// </summary>
    public void Invoke(object args)
    {
    }

    #endregion
    #region Remove

    public void Remove(IDisplayElement ide)
    {
        Debug.Log("Pattern Remove!!!");
        Target.RemoveAction("PATTERN_MATCH_ANIMATION", AnimAction);
        this.RemoveEventListener(ElreviaEventTypes.GAME_OVER, this.OnGameOver);
        // The glow object is destroyed here, ending its display.
        UnityEngine.Object.Destroy(PatternGlowGameObject);
    }

    #endregion

    #endregion

    #endregion
    #region Privates

    private void OnStartSpin(TEvent e)
    {
        PatternGlow.Visible = true;
    }

    private void OnGameOver(TEvent e)
    {
        // Detaches itself from its cell's Cell.MATCH slot when the game ends.
        Target.RemoveAction(Cell.MATCH, this);
    }

    #endregion
}

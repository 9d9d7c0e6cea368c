/*
 * Plays a three-phase spin-and-scale effect on one matrix cell when a pattern completes.
 * PatternMatchAction creates it and attaches it to its cell under "PATTERN_MATCH_ANIMATION".
 * Attach stores the cell as a MovieClip, and Invoke runs only when handed the owning
 * PatternsPlugin's PATTERN_ID. After starting the tweens it detaches the PatternMatchAction from
 * the cell's Cell.MATCH slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class PatternAnimationAction : EventDispatcher, IActionElement, ISpriteManaged
{
    #region Members

    private MovieClip mTarget;
    private float mWidth;
    private float mHeight;
    private IElreviaGameCore mGame;
    private PatternsPlugin mPlug;
    private PatternMatchAction mAction;
    private int mTout;

    #endregion
    #region Constructors

    /// <summary>
    /// The target is unknown until Attach; the game, plugin and owning match action are fixed for
    /// the object's life.
    /// </summary>
    public PatternAnimationAction(IElreviaGameCore game, PatternsPlugin plug, PatternMatchAction action)
    {
        Target = null;
        Width = 0;
        Height = 0;
        Game = game;
        Plug = plug;
        Action = action;
        Tout = 0;
    }

    #endregion
    #region Accessors

    #region Target

    private MovieClip Target
    {
        get { return mTarget; }
        set { mTarget = value; }
    }

    #endregion
    #region Width

    private float Width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    #endregion
    #region Height

    private float Height
    {
        get { return mHeight; }
        set { mHeight = value; }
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
    #region Action

    private PatternMatchAction Action
    {
        get { return mAction; }
        set { mAction = value; }
    }

    #endregion
    #region Tout

    private int Tout
    {
        get { return mTout; }
        set { mTout = value; }
    }

    #endregion
    #region Owning GO

    /// <summary>
    /// This action owns no GameObject of its own.
    /// </summary>
    public GameObject OwningGameObject
    {
        get { return null; }
    }

    #endregion

    #endregion
    #region Publics

    /// <summary>
    /// Has no sprites; it only yields one frame so callers can wait on it like other sprite-managed
    /// items.
    /// </summary>
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        yield return new WaitForEndOfFrame();
    }

    #region IActionElement

    #region Attach

    public void Attach(IDisplayElement ide)
    {
        // The element is expected to be a MovieClip, since its Width and Height are read straight
        // away.
        Target = ide as MovieClip;
        Width = Target.Width;
        Height = Target.Height;
    }

    #endregion
    #region Invoke

    public void Invoke()
    {
        // Passes null, which the overload below treats as a no-op, so the parameterless call never
        // animates.
        Invoke(null);
    }

    public void Invoke(object args)
    {
        if (args == null)
        {
            return;
        }
        // args must be a boxed int; the id check means only invocations carrying this plugin's
        // PATTERN_ID animate, and others return without effect.
        int param = (int)args;
        if (param != Plug.PATTERN_ID)
        {
            return;
        }
        if (Target == null)
        {
            return;
        }
        // Tweens are started before the match action is removed, so the animation still plays on
        // the cell after detaching.
        AnimatePatternMatch(Plug.AnimationTTL);
        (Target as IDisplayElement).RemoveAction(Cell.MATCH, Action);
    }

    #endregion
    #region Remove

    public void Remove(IDisplayElement ide)
    {
        // Forwards removal to the owning PatternMatchAction, which tears down its glow and
        // listeners.
        Action.Remove(ide);
    }

    #endregion

    #endregion

    #endregion
    #region Privates

    private const float MAX_SCALE = 1.8f;
    private const int MAX_ROTATION = 45;
    /// <summary>
    /// All six tweens are queued at once with delays of 0, ttl and 2·ttl, giving three back-to-back
    /// phases: +45° with scale 1.3, then −90° (ending at −45°) with scale 0.7, then rotation back
    /// to 0° with scale 1. With the plugin's ttl of 0.6 s, the phases start at 0, 0.6 and 1.2 s and
    /// finish at 1.8 s, when OnAnimFinished is dispatched.
    /// </summary>
    private void AnimatePatternMatch(float ttl)
    {
        float angle = MAX_ROTATION;

        // Counter clockwise rotation
        Vector3 pos = Target.Transform.localPosition;
        pos.z -= 1;

        Hashtable args = new Hashtable();
        args.Add("z", angle);
        args.Add("time", ttl);
        args.Add("delay", 0f);
        iTween.RotateAdd(Target.GameObject, args);

        Hashtable args2 = new Hashtable();
        args2.Add("x", MAX_SCALE - 0.5f);
        args2.Add("y", MAX_SCALE - 0.5f);
        args2.Add("time", ttl);
        args2.Add("delay", 0f);
        iTween.ScaleTo(Target.GameObject, args2);

        // Clockwise rotation
        Hashtable args3 = new Hashtable();
        // RotateAdd is relative, so −2·angle swings from +45° past the start to −45°.
        args3.Add("z", -2 * angle);
        args3.Add("time", ttl);
        args3.Add("delay", ttl);
        iTween.RotateAdd(Target.GameObject, args3);

        Hashtable args4 = new Hashtable();
        args4.Add("x", 0.7f);
        args4.Add("y", 0.7f);
        args4.Add("time", ttl);
        args4.Add("delay", ttl);
        iTween.ScaleTo(Target.GameObject, args4);

        // Counter clockwise rotation
        Hashtable args5 = new Hashtable();
        // RotateTo is absolute, so the cell ends at a z rotation of 0 whatever it started at.
        args5.Add("z", 0);
        args5.Add("time", ttl);
        args5.Add("delay", 2 * ttl);
        iTween.RotateTo(Target.GameObject, args5);

        Hashtable args6 = new Hashtable();
        args6.Add("x", 1f);
        args6.Add("y", 1f);
        args6.Add("time", ttl);
        args6.Add("delay", 2 * ttl);
        iTween.ScaleTo(Target.GameObject, args6);

        // The delay of 3·ttl matches the end of the last phase.
        DispatchEvent(new FunctionCallbackEvent(OnAnimFinished), 3 * ttl);
    }

    private void OnAnimFinished(object args)
    {
        Vector3 pos = Target.Transform.localPosition;
        pos.z += 1;
    }
    #endregion
}

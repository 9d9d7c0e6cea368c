/*
 * Per-reel action that NudgePlugin attaches to each reel's SPIN action at game start. When invoked
 * during a nudge, it fires the nudge particle effect at both side edges of the reel. It has no
 * sprites or owning object, and it detaches itself from the reel on GAME_OVER.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NudgeReelAction : EventDispatcher, IActionElement, ISpriteManaged
{
    private NudgePlugin mPlug;
    private DisplayElement mTarget;

    private float mOriginX;
    private float mOriginY;
    private int mOffset;
    private float mTtl;
    private float mT;
  

    public NudgeReelAction(NudgePlugin plug):base()
    {
        Plug = plug;
        Target = null;
    }

    #region Properties
      

    private NudgePlugin Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
    }

    private DisplayElement Target
    {
        get { return mTarget; }
        set { mTarget = value; }
    }

    private float OriginX
    {
        get { return mOriginX; }
        set { mOriginX = value; }
    }

    private float OriginY
    {
        get { return mOriginY; }
        set { mOriginY = value; }
    }

    private int Offset
    {
        get { return mOffset; }
        set { mOffset = value; }
    }

    private float Ttl
    {
        get { return mTtl; }
        set { mTtl = value; }
    }

    private float T
    {
        get { return mT; }
        set { mT = value; }
    }
    #endregion


    #region IActionElement Members

    public GameObject OwningGameObject
    {
        get { return null; }
    }
    #endregion


    #region ISpriteManaged Members

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {

        yield return new WaitForEndOfFrame();
    }

    #endregion

    #region IActionElement Members

    public void Attach(IDisplayElement ide)
    {
        // Keeps the cell as a DisplayElement for its position and width, and listens for GAME_OVER
        // on this action's own dispatcher.
        Target = ide as DisplayElement;

        AddEventListener(ElreviaEventTypes.GAME_OVER, OnGameOver);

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
        if(Plug.IsNudging)
        {
            Vector3 pos = Target.Transform.position;
            // The particles sit half the reel width on either side of its position, at the same
            // height, e.g. x 80 and 120 for a reel at x 100 with width 40.
            DispatchEvent(new ParticleEvent("nudge", new Vector3(pos.x - Target.Width / 2, pos.y, 0)));
            DispatchEvent(new ParticleEvent("nudge", new Vector3(pos.x + Target.Width / 2, pos.y, 0)));
        }
    }

    private void OnGameOver(TEvent e)
    {
        ((IDisplayElement)Target).RemoveAction("SPIN", this);

    }
    #endregion
}

/*
 * A one-shot action element for a SpinBuyDialog. When it is attached to a 2D display object, it
 * places the dialog at 0,0, shows it with its sound, and then removes itself from that object
 * under its Name. Attaching it to any other kind of display element does nothing and leaves the
 * action in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SPOverlayPosQueryAction : IActionElement, ISpriteManaged
{
    private string mName;
    private SpinBuyDialog mSpinBuy;

    public SPOverlayPosQueryAction(string name, SpinBuyDialog sp)
    {
        Name = name;
        SpinBuy = sp;
    }

    // IActionElement
    private string Name
    {
        get { return mName; }
        set { mName = value; }
    }

    private SpinBuyDialog SpinBuy
    {
        get { return mSpinBuy; }
        set { mSpinBuy = value; }
    }

    public GameObject OwningGameObject
    {
        get { return SpinBuy.GameObject; }
    }

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        yield return new WaitForEndOfFrame();
    }

    public void Attach(IDisplayElement ide)
    {
        Debug.Log("Attach: " + ide);
        if (ide is IDisplayObject2D)
        {
            SpinBuy.X = 0;
            SpinBuy.Y = 0;
            SpinBuy.MakeVisibleAndPlaySound();
            ide.RemoveAction(Name, this);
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
    }

}

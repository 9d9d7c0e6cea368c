/*
 * Reel-cell action for one multiplier value: it registers a multiplier icon as a named cell state
 * and does nothing when invoked. Multipliers creates one per reel for each configured value,
 * naming it MULTIPLIER_ plus the value. MultiplierSpinMod sets the same name as a cell's state
 * when that multiplier is rolled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplierReelAction : IActionElement, ISpriteManaged
{
    private IReelCell mTarget;
    private GameObject mIconGameObject;
    private PluginIcon mIcon;
    private string mName;

    public MultiplierReelAction(string name, GameObject iconGO)
    {
        Target = null;
        Name = name;
        IconGameObject = iconGO;
        Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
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
    #endregion


    #region IActionElement Members

    public GameObject OwningGameObject
    {
        get { return IconGameObject; }
    }

    #endregion

    #region ISpriteManaged Members
    /// <summary>
    /// Enables the icon sprite and registers it with the manager for its tag, if one exists, then
    /// waits one end of frame.
    /// </summary>
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        if (managers.ContainsKey(Icon.Icon.tag))
        {
            Icon.Icon.enabled = true;
            managers[Icon.Icon.tag].AddSprite(Icon.Icon);
        }
       yield return new WaitForEndOfFrame();
    }
    #endregion


    #region IActionElement Members

    public void Attach(IDisplayElement ide)
    {
        // Cells that are not IReelCell are ignored and leave Target null.
        Target = ide as IReelCell;

        if (Target != null)
        {
            Target.AddState(Name, Icon);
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

    #endregion
}

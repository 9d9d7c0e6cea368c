/*
 * Shows a joker icon on a reel cell and, once that cell's spin has stopped, awards the plugin's
 * bonus. Attach registers the icon as a cell state under the plugin's ActionName, the same name
 * JokerSpinMod.Spin writes into the reel. Invoke hooks OnReelSpinStop to the cell's SHOW action.
 * The score, sound and floating-text events then go out through this action's own dispatcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JokerReelAction : EventDispatcher, IActionElement, ISpriteManaged
{
    private IReelCell mTarget;
    private GameObject mIconGameObject;
    private PluginIcon mIcon;
    private string mSound;
    private IJokerPlugin mPlug;

    public JokerReelAction(GameObject iconGO, string sound, IJokerPlugin plug)
    {
        Target = null;
        IconGameObject = iconGO;
        Icon =  IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
        Sound = sound;
        Plug = plug;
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

    private string Sound
    {
        get { return mSound; }
        set { mSound = value; }
    }

    private IJokerPlugin Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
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
    /// Enables the icon sprite and hands it to the manager keyed by its tag; with no manager for
    /// that tag the sprite is left as it is. Either way the coroutine ends after one end-of-frame
    /// wait.
    /// </summary>
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        if(managers.ContainsKey(Icon.Icon.tag))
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
        Target = ide as IReelCell;

        if (Target != null) Target.AddState(Plug.ActionName, Icon);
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
        // Needs Attach to have set an IReelCell target first.
        Target.AttachAction(DisplayActionTypes.SHOW, new ReelShowListener(new FunctionCallbackEventCallback(OnReelSpinStop)));
    }

    #endregion


    public void OnReelSpinStop(object args)
    {
        if(Plug == null) return;

        // A bonus of zero or less dispatches nothing.
        if (Plug.Bonus > 0)
        {
            DispatchEvent(new ElreviaEvent(ElreviaEventTypes.SCORE_CHANGE, -1, -1, null, Plug.Bonus));
            if (Sound !=null)
                DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, Sound));

            Transform t = (Target as DisplayElement).Transform;

            if (t != null)
            {
                string sBonus = Plug.GetScoreString(Plug.Bonus);
                // The text rises by an eighth of the screen height in whole pixels, e.g. 135 for a
                // 1080-pixel screen.
                DispatchEvent(new FloatingTextEvent(sBonus, Color.white, t.position, 1, new Vector3(0, Screen.height / 8, 0)));
            }
        }
    }
}

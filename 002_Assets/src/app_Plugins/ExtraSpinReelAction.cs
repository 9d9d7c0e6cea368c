using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * The action that occurs after a given extra spin icon is attached
 * to a reel. This sets up the listener and animation upon an extra spin
 * trigger.
 */
public class ExtraSpinReelAction : EventDispatcher, IActionElement, ISpriteManaged
{
    /** private variables */
    private ExtraSpin mPlug;
    private IReelCell mTarget;
    private GameObject mIconGameObject;
    private PluginIcon mIcon;

    /** 
     * Constructor that accepts a game object (icon prefab)
     * that contains a PluginIcon (which contains an icon). 
     * @param {GameObject} the icon prefab
     * @param {ExtraSpin} the plugin the icon represents
     */
    public ExtraSpinReelAction(GameObject iconGO, ExtraSpin plug)
    {
        Plug = plug;
        Target = null;
        IconGameObject = iconGO;
        // The game object is expected to carry a PluginIcon, which SetSpriteManager and Attach
        // use.
        Icon = IconGameObject.GetComponent(typeof(PluginIcon)) as PluginIcon;
    }

    /** getters and setters */
    private ExtraSpin Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
    }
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
    public GameObject OwningGameObject
    {
        get { return IconGameObject; }
    }

    /** 
     * Registers the icon sprite with its manager
     * @param {Dictionary<string, SpriteManager>} the managers 
     * @return {IEnumerator} COROUTINE 
     */
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        // The sprite is registered only when a manager exists for its tag, and it is enabled
        // before being added.
        if (managers.ContainsKey(Icon.Icon.tag))
        {
            Icon.Icon.enabled = true;
            managers[Icon.Icon.tag].AddSprite(Icon.Icon);
        }
        yield return new WaitForEndOfFrame();
    }


    /** 
     * Attach the action to the given icon
     * @param {IDisplayElement} the element to attach to
     */
    public void Attach(IDisplayElement ide)
    {
        // Only reel cells are kept. Any other display element leaves Target null.
        Target = ide as IReelCell;
        if (Target != null)
        {
            // Links this icon to "EXTRA_SPIN", the state name ExtraSpinMod.Spin sets on the reel.
            Target.AddState("EXTRA_SPIN", Icon);
        }
    }

    /**
     * Removes the actions from the icons
     * @param {IDisplayElement} the element to remove from
     */
    public void Remove(IDisplayElement ide)
    {
    }

    /** 
     * Invokes the action without arguments.
     */
    public void Invoke()
    {
        Invoke(null);
    }

    /**
     * Invokes the action, listening for the reel to show.
     * @param {object} the argument (unused)
     */
    public void Invoke(object args)
    {
        // Attach must have received a reel cell first, because Target is used here without a
        // check. Each call adds another listener.
        Target.AttachAction(DisplayActionTypes.SHOW, new ReelShowListener(OnReelSpinStop));
    }

    /**
     * Called when the Reel stops which adds a new extra spin.
     * @param {object} the callback args
     */
    public void OnReelSpinStop(object args)
    {
        // Grants the turn first, then plays the sound registered in ExtraSpin.Awake, then starts
        // the rotation after 0.1 s.
        Plug.AddExtraSpin();
        DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "EXTRA_SPIN"));
        DispatchEvent(new FunctionCallbackEvent(RotateIcon), 0.1f);
    }

    private void RotateIcon(object args)
    {
        Hashtable options = new Hashtable();
        // iTween RotateBy counts in full turns, so -3 is three full turns about z. They run over
        // 0.75 s after a further 0.1 s delay.
        options.Add("z", -3f);
        options.Add("time", 0.75f);
        options.Add("delay", 0.1f);
        options.Add("easetype", iTween.EaseType.easeInOutSine);
        iTween.RotateBy(IconGameObject, options);
    }
}

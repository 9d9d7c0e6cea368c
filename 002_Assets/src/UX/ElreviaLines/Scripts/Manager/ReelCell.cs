/*
 * Represents one reel cell that shows either a number or one of several named plugin icons, with a
 * background animation for spinning. Awake checks the inspector sprite references and sets
 * defaults. LoadConfig subscribes OnInvokeAction to INVOKE events filtered by the cell's ID.
 * SetSpriteManager registers the sprites and hides all icons. State switches between number mode
 * ("VALUE") and a state added through AddState; entering a known state dispatches an INVOKE event
 * named after it. OnInvokeAction shows the number or icon, starts or stops the spin, and can play
 * a lift-and-drop move through iTween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

public class ReelCell : DisplayElement, IReelCell
{
    /// <summary>
    /// State name meaning the cell shows its number rather than an icon.
    /// </summary>
    private static readonly string REEL_CELL_STATE_VALUE = "VALUE";
    
    /// <summary>
    /// Awake throws if this, either border sprite or the icon object is unassigned.
    /// </summary>
    public Sprite2D bgSprite;

    public Sprite2D bottomBorderSprite;

    public Sprite2D topBorderSprite;

    public GameObject icon;

    public NumberDisplay numberDisplay;

    /// <summary>
    /// Shared by every cell. Each Awake sets it to the name of the SPIN event type.
    /// </summary>
    private static string SPIN_ACTION;

    private bool mActive;

    private bool mEnable;

    private bool mSpin;

    private int mValue;

    private string mState;

    /// <summary>
    /// Maps state names to icons. It is filled only by AddState.
    /// </summary>
    private Dictionary<string, PluginIcon> mStates;

    public ReelCell()
    {
    }

    private NumberDisplay NumberDisplay
    {
        get { return this.numberDisplay; }
    }

    private Sprite2D BGSprite
    {
        get { return this.bgSprite; }
        set { this.bgSprite = value; }
    }

    private Sprite2D BottomBorderSprite
    {
        get { return this.bottomBorderSprite; }
        set { this.bottomBorderSprite = value; }
    }

    private Sprite2D TopBorderSprite
    {
        get { return this.topBorderSprite; }
        set { this.topBorderSprite = value; }
    }

    public bool Active
    {
        get { return this.mActive; }
        set
        {
            this.mActive = value;

            // Active gives white / 2, which is (0.5, 0.5, 0.5). Inactive gives gray / 2, which is
            // (0.25, 0.25, 0.25). Alpha is reset to 1 after the halving.
            Color color = value ? Color.white : Color.gray;
            color /= 2f;
            color.a = 1f;

            // Tinting is skipped while BGSprite has no sprite mesh, but the flag is still stored.
            if (this.BGSprite.spriteMesh != null)
            {
                this.BGSprite.SetColor(color);
                this.BottomBorderSprite.SetColor(color);
                this.TopBorderSprite.SetColor(color);
                // Only the icon of the current state is tinted; the number display is not.
                if (this.State != null && this.States.ContainsKey(this.State))
                {
                    this.States[this.State].Icon.SetColor(color);
                }
            }
        }
    }

    public bool Enable
    {
        get { return this.mEnable; }
        set
        {
            this.mEnable = value;
            // Setting Enable either way stops the background animation. This is why callers set
            // Spin after Enable.
            this.BGSprite.StopAnim();
        }
    }

    public bool Spin
    {
        get { return this.mSpin; }
        set
        {
            this.mSpin = value;

            if (value == true)
            {
                this.BGSprite.PlayAnim(0);
            }
            else
            {
                this.BGSprite.StopAnim();
            }
        }
    }

    public int Value
    {
        get { return this.mValue; }
        set
        {
            this.mValue = value;

            // Zero hides the number and every icon without updating the number display. Other
            // values only update the digits and do not make them visible.
            if (value == 0)
            {
                this.NumberDisplay.Visible = false;
                foreach (KeyValuePair<string, PluginIcon> icon in this.States)
                {
                    icon.Value.Visible = false;
                }
            }
            else
            {
                this.NumberDisplay.Value = value;
            }
        }
    }

    public string State
    {
        get { return this.mState; }
        set
        {
            if (value != null)
            {
                // Number mode hides every icon.
                if (value.Equals(REEL_CELL_STATE_VALUE))
                {
                    foreach (KeyValuePair<string, PluginIcon> icon in this.States)
                    {
                        icon.Value.Visible = false;
                    }

                    this.mState = REEL_CELL_STATE_VALUE;
                }
                else if (this.States.ContainsKey(value))
                {
                    this.mState = value;
                    // The event carries this cell's ID as its element and the state name as its
                    // action.
                    this.DispatchEvent(new ActionEvent(ActionEventTypes.INVOKE, this.ID, value));
                }
            }
            else
            {
                // Null falls back to number mode but leaves icons as they are.
                this.mState = REEL_CELL_STATE_VALUE;
            }
        }
    }

    private Dictionary<string, PluginIcon> States
    {
        get { return this.mStates; }
        set { this.mStates = value; }
    }

    private GameObject Icon
    {
        get { return this.icon; }
        set { this.icon = value; }
    }

    protected override void Awake()
    {
        // The references are checked before base.Awake, so a misconfigured prefab fails at once.
        if (this.BGSprite == null)
        {
            throw new Exception(this.name + " is missing reference to BgSprite!");
        }
        if (this.BottomBorderSprite == null)
        {
            throw new Exception(this.name + " is missing reference to bottomBorderSprite!");
        }
        if (this.TopBorderSprite == null)
        {
            throw new Exception(this.name + " is missing reference to topBorderSprite!");
        }
        if (this.Icon == null)
        {
            throw new Exception(this.name + " is missing reference to icon!");
        }

        base.Awake();
        SPIN_ACTION = TEventAttribute.GetName(ElreviaEventTypes.SPIN);
        this.States = new Dictionary<string, PluginIcon>();
        this.Active = false;
        // The backing field is written directly, so the number display is not touched yet.
        this.mValue = GameMatrix.EMPTY_VALUE;
        this.Spin = false;
        this.BGSprite.StopAnim();

        this.mActive = false;

        // States is still empty here, so entering number mode hides nothing.
        this.State = REEL_CELL_STATE_VALUE;
    }

    public override IEnumerator LoadConfig(XmlNode node)
    {
        yield return StartCoroutine(base.LoadConfig(node));
        // The listener is added after the base configuration and filters on this.ID. ReelBar
        // assigns the ID before calling LoadConfig.
        this.AddEventListener(ActionEventTypes.INVOKE, this.OnInvokeAction, this.ID);
    }

    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        // Each sprite is registered only if a manager exists for its tag.
        if (managers.ContainsKey(this.BGSprite.tag))
        {
            this.BGSprite.enabled = true;
            managers[this.BGSprite.tag].AddSprite(this.BGSprite);
            this.BGSprite.Visible = true;
        }

        if (managers.ContainsKey(this.BottomBorderSprite.tag))
        {
            this.BottomBorderSprite.enabled = true;
            managers[this.BottomBorderSprite.tag].AddSprite(this.BottomBorderSprite);
            this.BottomBorderSprite.Visible = true;
        }

        if (managers.ContainsKey(this.TopBorderSprite.tag))
        {
            this.TopBorderSprite.enabled = true;
            managers[this.TopBorderSprite.tag].AddSprite(this.TopBorderSprite);
            this.TopBorderSprite.Visible = true;
        }

        yield return AssetLoader.Instance.StartCoroutine(this.NumberDisplay.SetSpriteManager(managers));
        yield return AssetLoader.Instance.StartCoroutine(base.SetSpriteManager(managers));

        // Icons are hidden after registration, so the cell starts with no icon showing.
        foreach (PluginIcon icon in this.States.Values)
        {
            icon.Visible = false;
        }
    }

    protected override bool SetDisplayElementProperty(string key, object value)
    {
        // Only "state" returns true. "value" and "active" are applied but still return false. A
        // value of the wrong type is ignored.
        if (key.Equals("state") && value is string)
        {
            this.State = (string)value;
            return true;
        }
        else if (key.Equals("value") && value is int)
        {
            this.Value = (int)value;
        }
        else if (key.Equals("active") && value is bool)
        {
            this.Active = (bool)value;
        }

        return false;
    }

    public override bool CanSetWidth
    {
        get { return false; }
    }

    public override float Width
    {
        // The width is that of the widest of the three sprites.
        get { return Mathf.Max(this.TopBorderSprite.width, this.BottomBorderSprite.width, this.BGSprite.width); }
    }

    public override bool CanSetHeight
    {
        get { return false; }
    }

    public override float Height
    {
        // The height runs from the top edge of the top border to the bottom edge of the bottom
        // border. For example, a top border at Y 30 and a bottom border at Y -30, each 10 high,
        // give |35 - (-35)| = 70.
        get { return Mathf.Abs((this.TopBorderSprite.Y + this.TopBorderSprite.height / 2f) - (this.BottomBorderSprite.Y - this.BottomBorderSprite.height / 2f)); }
    }

    #region Private XML Processing functions

    /// <summary>
    /// Adds a state to the cel.  This is not in the loadcfg because all of the plugin icons are suggested to be loaded into the pool first.
    /// </summary>
    /// <param name="name">Name of the state to add.</param>
    /// <param name="obj">PluginIcon State object to add.</param>
    public void AddState(string name, PluginIcon obj)
    {
        // The icon starts hidden and centred on the Icon object it is parented to.
        obj.Visible = false;
        obj.X = 0f;
        obj.Y = 0f;
        obj.Transform.parent = this.Icon.transform;

        // Dictionary.Add throws on a duplicate state name.
        this.States.Add(name, obj);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Handles events for when a prompt has been invoked.
    /// </summary>
    /// <param name="e">Event details.</param>
    private void OnInvokeAction(TEvent e)
    {
        ActionEvent evt = e as ActionEvent;

        // Events addressed to other elements are ignored.
        if (evt.Element != this.ID)
        {
            return;
        }

        // The spin event type starts spinning without hiding the number or icons.
        if (evt.Action == SPIN_ACTION)
        {
            this.Enable = true;
            this.numberDisplay.enabled = true;
            this.Spin = true;
            return;
        }
        else if (evt.Action == DisplayActionTypes.SHOW)
        {

            if (this.State == REEL_CELL_STATE_VALUE)
            {
                // Number mode assumes the number display has at least two digits.
                this.NumberDisplay.digits[0].enabled = true;
                this.NumberDisplay.digits[1].enabled = true;
                this.NumberDisplay.enabled = true;
                this.NumberDisplay.Visible = true;
            }
            else
            {
                this.NumberDisplay.Visible = false;
                if (this.States.ContainsKey(this.State))
                {
                    this.States[this.State].Visible = true;
                }
            }
            

            this.Enable = true;
            // Showing always stops the spin animation.
            this.Spin = false;
            return;
        }
        else if (evt.Action == "SPIN")
        {
            // The literal "SPIN" action hides everything before spinning.
            foreach (KeyValuePair<string, PluginIcon> icon in this.States)
            {
                icon.Value.Visible = false;
            }
            this.NumberDisplay.Visible = false;


            this.Enable = true;
            this.Spin = true;

            // A true boolean argument adds a hop. The cell rises half its height in 0.2 s, then
            // OnRespinAnimPart1Done drops it the same distance with a bounce in 0.5 s, so it ends
            // where it started.
            if (evt.ActionArgs != null && (bool)evt.ActionArgs)
            {
                Hashtable args = new Hashtable();
                args.Add("y", this.Height / 2f);
                args.Add("easetype", iTween.EaseType.easeOutQuad);
                args.Add("time", 0.2f);
                args.Add("oncompletetarget", this.GameObject);
                // iTween calls this method by name on the GameObject when the move ends, so
                // renaming the method breaks the second half of the hop.
                args.Add("oncomplete", "OnRespinAnimPart1Done");
                iTween.MoveAdd(this.GameObject, args);
            }
            return;
        }
    }

    /// <summary>
    /// Moves the cell back down once the first half of the respin animation is done.
    /// </summary>
    private void OnRespinAnimPart1Done()
    {
        Hashtable args = new Hashtable();
        args.Add("y", -this.Height / 2f);
        args.Add("easetype", iTween.EaseType.easeOutBounce);
        args.Add("time", 0.5f);
        iTween.MoveAdd(this.GameObject, args);
    }

    #endregion
}

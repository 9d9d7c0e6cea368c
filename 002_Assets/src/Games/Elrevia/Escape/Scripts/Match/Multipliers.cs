/*
 * Places weighted random score multipliers on reel cells. LoadConfig reads multiplier params into
 * weighted factors and attaches a MultiplierReelAction to each of five reels per factor; it also
 * reads an optional limit and the tooltip settings. During spins MultiplierSpinMod calls
 * GetRandomMultiplier for each cell while CanMultiply holds. ActivateMultiplier records each
 * rolled value and adds it to the MultiplierScoreMod. That modifier is created and registered with
 * the game on the first START event; START and SPIN_DONE clear both the active list and the
 * modifier, while NUDGE_RESET clears only the modifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Multipliers : MonoEventDispatcher, IPlugin, ISpriteManaged
{
    public BubbleIcon bubbleIconPrefab;
    public PluginIcon[] multiplerReelIconPrefabs;
    public Tooltip tooltipPrefab;
    private ISpinModule mSpinMod;
    private BubbleIcon mIcon;
    private Tooltip mTooltip;
    private List<MultiplierFactor> mMultiplierFactors;
    /// <summary>
    /// Set to Int32.MaxValue in Awake, so there is no cap unless a limit param sets one.
    /// </summary>
    private int mLimit;
    /// <summary>
    /// Multipliers activated since the last START or SPIN_DONE; its count is checked against Limit.
    /// </summary>
    private List<int> mActive;
    private MultiplierScoreMod mScoreMod;
    private static readonly string XML_NODE_PARAM = "param";
    private static readonly string XML_ATTRIBUTE_NAME = "name";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";
    private static readonly string XML_ATTRIBUTE_WEIGHT = "weight";
 

	public Multipliers():
        base()
    {
    }

    #region Properties
    private BubbleIcon BubbleIconPrefab
    {
        get { return bubbleIconPrefab; }
        set { bubbleIconPrefab = value; }
    }

    private Tooltip TooltipPrefab
    {
        get { return tooltipPrefab; }
        set { tooltipPrefab = value; }
    }

    public PluginIcon[] MultiplerReelIconPrefabs
    {
        get { return multiplerReelIconPrefabs; }
        set { multiplerReelIconPrefabs = value; }
    }

    private ISpinModule SpinMod
    {
        get { return mSpinMod; }
        set { mSpinMod = value; }
    }

    private BubbleIcon Icon
    {
        get { return mIcon; }
        set { mIcon = value; }
    }

    private Tooltip Tooltip
    {
        get { return mTooltip; }
        set { mTooltip = value; }
    }

    private List<MultiplierFactor> MultiplierFactors
    {
        get { return mMultiplierFactors; }
        set { mMultiplierFactors = value; }
    }

    private int Limit
    {
        get { return mLimit; }
        set { mLimit = value; }
    }

    private List<int> Active
    {
        get { return mActive; }
        set { mActive = value; }
    }

    public MultiplierScoreMod ScoreMod
    {
        get { return mScoreMod; }
        set { mScoreMod = value; }
    }

    public bool CanMultiply
    {
        get { return Active.Count < Limit; }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        SpinMod = new MultiplierSpinMod(this);
        MultiplierFactors = new List<MultiplierFactor>();
        Limit = Int32.MaxValue;
        Active = new List<int>();
        ScoreMod = null;

        // The tooltip and bubble icon are only built when both prefabs are set; otherwise Icon and
        // Tooltip stay null and the icon-related members skip them.
        if (TooltipPrefab != null && BubbleIconPrefab != null)
        {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();

            Icon = Instantiate(BubbleIconPrefab) as BubbleIcon;
            Icon.Transform.parent = Transform;           
            Icon.AddEventListener(ButtonEventTypes.DOWN, ShowTooltip);
            Icon.AddEventListener(ButtonEventTypes.UP, HideTooltip);
        }

        AddEventListener(ElreviaEventTypes.START, OnStartGame);
        AddEventListener(ElreviaEventTypes.SPIN_DONE, OnSpinDone);
        AddEventListener(ElreviaEventTypes.NUDGE_RESET, OnNudgeReset);


        // Disabling the component stops Unity's per-frame callbacks; the plugin reacts through the
        // listeners added above.
        enabled = false;
    }

    public void OnStartGame(TEvent e)
    {
        ElreviaEvent evt = e as ElreviaEvent;

        // The modifier is built and added to the game's score modifiers only once, on the first
        // START; later starts reuse it.
        if (ScoreMod == null)
        {
            ScoreMod = new MultiplierScoreMod(this);
            evt.Game.ScoreMod.AddModifier(ScoreMod);
        }
        Active =  new List<int>();
        ScoreMod.Reset();
    }

    public void OnNudgeReset(TEvent e)
    {
        // Relies on OnStartGame having created ScoreMod. Only the modifier is cleared here, so
        // Active keeps counting toward Limit.
        ScoreMod.Reset();
    }

    public void OnSpinDone(TEvent e)
    {
        Active = new List<int>();
        ScoreMod.Reset();
        Debug.Log("Resetting score multipliers");
    }

    private void ShowTooltip(TEvent e)
    {
        Vector3 pos = Icon.Transform.position;
        // Raises the tooltip by half the icon height, e.g. 32 units above the icon's position for
        // a 64-unit icon.
        pos.y += Icon.Height / 2;        
        Tooltip.Show(pos);
    }

    private void HideTooltip(TEvent evt)
    {
        Tooltip.Hide();
    }

    #region IPlugin Members

    /// <summary>
    /// Reads every param element that has both a name and a value attribute. Unknown names are
    /// ignored, and a limit that does not parse as an integer leaves the previous limit.
    /// </summary>
    public IEnumerator LoadConfig(XmlNode node)
    {
        XmlElement element = node as XmlElement;
        XmlNodeList param = element.GetElementsByTagName(XML_NODE_PARAM);

        for (int i = 0; i < param.Count; i++)
        {
            XmlElement eParam = param[i] as XmlElement;
            if(!eParam.HasAttribute(XML_ATTRIBUTE_NAME)) continue;
            if(!eParam.HasAttribute(XML_ATTRIBUTE_VALUE)) continue;

            string name = eParam.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = eParam.GetAttribute(XML_ATTRIBUTE_VALUE);

            switch (name)
            {
                case ("tooltip"):
                    if(Tooltip != null) Tooltip.LoadConfig(eParam);
                    break;
                case ("multiplier"):
                    InitMultiplier(eParam);
                    break;
                case ("limit"):
                    int iLimit;
                    if(Int32.TryParse(value, out iLimit)) Limit = iLimit;
                    break;                  
            }
        }

        yield return new WaitForEndOfFrame();

    }

    public object GetModuleByName(string name)
    {       
        switch (name)
        {
            case ("spinmod"):
                return SpinMod;
            case ("bubbleicon"):
                if (Icon != null)
                {
                    Dictionary<string, object> bubbleicon = new Dictionary<string, object>();
                    bubbleicon.Add("icon", Icon);
                    bubbleicon.Add("tooltip", Tooltip); 
                    return bubbleicon;
                }
                break;
        }
        return null;
    }

    #endregion

    #region ISpriteManaged Members

    /// <summary>
    /// Registers the bubble sprite with its tag's manager and hides the icon, then runs the
    /// tooltip's own sprite setup through AssetLoader and waits for it before the final
    /// end-of-frame wait.
    /// </summary>
    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        if (Icon != null && managers.ContainsKey(Icon.IconSprite.tag))
        {
            Icon.IconSprite.enabled = true;
            managers[Icon.IconSprite.tag].AddSprite(Icon.IconSprite);
            Icon.Visible = false;
        }

        if (Tooltip != null) yield  return AssetLoader.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));


        yield return new WaitForEndOfFrame();
    }


    #endregion

    /// <summary>
    /// Needs integer weight and value attributes, e.g. value="3" weight="2". The value is also the
    /// index into MultiplerReelIconPrefabs, and a null prefab in that slot skips the factor.
    /// </summary>
    public void InitMultiplier(XmlNode node)
    {
        int val = 0;
        int weight = 1;
        PluginIcon asset = null;

        XmlElement element = node as XmlElement;

        if(!element.HasAttribute(XML_ATTRIBUTE_WEIGHT)) return;
        if(!element.HasAttribute(XML_ATTRIBUTE_VALUE)) return;

        if (!Int32.TryParse(element.GetAttribute(XML_ATTRIBUTE_WEIGHT), out weight)) return;
        if (!Int32.TryParse(element.GetAttribute(XML_ATTRIBUTE_VALUE), out val)) return;               

        asset = MultiplerReelIconPrefabs[val];

        if (asset == null) return;

        MultiplierFactors.Add(new MultiplierFactor(val, weight));     
        string actionName = "MULTIPLIER_" + val;

        // One icon instance and action per reel, each sent as an ATTACH for reel.0 to reel.4 under
        // the action name MULTIPLIER_ plus the value.
        for (int i = 0; i < 5; i++)
        {
          PluginIcon icon =  Instantiate(asset) as PluginIcon;
          DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "reel." + i, actionName, new MultiplierReelAction(actionName, icon.GameObject)));
        }
        
    }

    /// <summary>
    /// Weighted draw: returns a factor's value with a chance of its weight over the total weight.
    /// It returns 0 when CanMultiply is false or no factor is picked, and MultiplierSpinMod treats
    /// 0 as no multiplier.
    /// </summary>
    public int GetRandomMultiplier()
    {
        if (!CanMultiply) return 0;
        int i;        
        float count = 0;

        for (i = 0; i < MultiplierFactors.Count; i++)        
            count += MultiplierFactors[i].Weight;

       
        // Picks a point within the total weight, e.g. factors (2, weight 3) and (3, weight 1) give
        // a total of 4 and a point from 0 to 3.
        count = Mathf.Floor(UnityEngine.Random.value * count);

        for (i = 0; i < MultiplierFactors.Count; i++)
        {
            // Shuffles the factor order in place; Min clamps the index because Random.value can be
            // 1, which would give Count.
            int ridx = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * MultiplierFactors.Count), MultiplierFactors.Count - 1);
            MultiplierFactor tmp = MultiplierFactors[i];
            MultiplierFactors[i] = MultiplierFactors[ridx];
            MultiplierFactors[ridx] = tmp;
        }

        for (i = 0; i < MultiplierFactors.Count; i++)
        {
            // Walks the cumulative weights: with the order [2, 3], points 0 to 2 return 2, and
            // point 3 becomes 0 after subtracting 3 and returns 3.
            if (count < MultiplierFactors[i].Weight) return MultiplierFactors[i].Value;

            count -= MultiplierFactors[i].Weight;
        }
        return 0;
    }

    public void ActivateMultiplier(IElreviaGameCore game, int mul)
    {
        // Each activation counts against Limit and adds to the score modifier's sum; ScoreMod must
        // already exist from OnStartGame.
        Active.Add(mul);
        ScoreMod.AddMultiplier(mul);
        Debug.Log("Activating score multiplier : " + mul);
    }

}

/// <summary>
/// Pairs a multiplier value with its relative weight for GetRandomMultiplier.
/// </summary>
internal class MultiplierFactor
{
    private int mValue;
    private int mWeight;

	public MultiplierFactor(int value, int weight)
	{
        Value = value;
        Weight = weight;
	}

    #region Properties

    public int Value 
    {
        get { return mValue; }
        private set { mValue = value; }
    }

    public int Weight
    {
        get { return mWeight; }
        private set { mWeight = value; }
    }
    #endregion
}

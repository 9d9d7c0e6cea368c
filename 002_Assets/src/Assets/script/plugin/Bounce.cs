/*
 * Plugin that gives each matrix cell a bounce effect for matched solutions, plus an optional
 * bubble icon with tooltip. Awake fills the static INIT_ACTION name, sets the default star
 * animation index to 1 and builds the icon and tooltip. LoadConfig can override the index and is
 * also where OnStartGame is registered, so it must run before the game dispatches START. On START,
 * every cell in the game matrix gets a BounceCellAction attached under INIT_ACTION, built with the
 * burst prefab and the index. GetModuleByName also serves the solutions XML asset as a parsed
 * node.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class Bounce : MonoEventDispatcher, IPlugin, ISpriteManaged {
    public TextAsset solutionsXML;
    public BubbleIcon bubbleIconPrefab;
    public GameObject burstPrefab;
    public Tooltip tooltipPrefab;

    private Tooltip mTooltip;
    private BubbleIcon mIcon;

    //cell action
    public static string INIT_ACTION;
    /// <summary>
    /// This index is passed to every BounceCellAction. It stays at 1 unless a staranimationindex
    /// param parses as an int.
    /// </summary>
    private int mStarAnimationIndex;

    private BubbleIcon BubbleIconPrefab {
        get { return bubbleIconPrefab; }
        set { bubbleIconPrefab = value; }
    }

    private GameObject BurstPrefab {
        get { return burstPrefab; }
        set { burstPrefab = value; }
    }

    private Tooltip TooltipPrefab {
        get { return tooltipPrefab; }
        set { tooltipPrefab = value; }
    }

    private Tooltip Tooltip {
        get { return mTooltip; }
        set { mTooltip = value; }
    }

    private BubbleIcon Icon {
        get { return mIcon; }
        set { mIcon = value; }
    }

    public int StarAnimationIndex {
        get { return mStarAnimationIndex; }
        private set { mStarAnimationIndex = value; }
    }

    protected static readonly string XML_NODE_PARAM = "param";
    protected static readonly string XML_ATTRIBUTE_NAME = "name";
    protected static readonly string XML_ATTRIBUTE_VALUE = "value";

    /// <summary>
    /// INIT_ACTION is static, so every Bounce instance shares it. It is filled here from
    /// SolutionEventTypes.INIT before OnStartGame uses it as the attach key.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        //cell action
        INIT_ACTION = TEventAttribute.GetName(SolutionEventTypes.INIT);
        Tooltip = null;
        StarAnimationIndex = 1;

        // Both prefabs must be assigned. Otherwise Icon and Tooltip stay null and the later null
        // checks skip them.
        if (TooltipPrefab != null && BubbleIconPrefab != null) {
            Tooltip = Instantiate(TooltipPrefab) as Tooltip;
            Tooltip.Transform.parent = Transform;
            Tooltip.name = "tooltip";
            Tooltip.Hide();

            Icon = Instantiate(BubbleIconPrefab) as BubbleIcon;
            Icon.Transform.parent = Transform;
            Icon.AddEventListener(ButtonEventTypes.DOWN, ShowTooltip);
            Icon.AddEventListener(ButtonEventTypes.UP, HideTooltip);
        }

        enabled = false;
    }

    public IEnumerator LoadConfig(XmlNode node) {
        XmlElement element = node as XmlElement;

        //load params
        XmlNodeList paramaters = element.GetElementsByTagName(XML_NODE_PARAM);
        for (int i = 0; i < paramaters.Count; ++i) {
            XmlElement param = paramaters[i] as XmlElement;

            if(!param.HasAttribute(XML_ATTRIBUTE_NAME)) {
                continue;
            }

            if(!param.HasAttribute(XML_ATTRIBUTE_VALUE)) {
                continue;
            }

            string name = param.GetAttribute(XML_ATTRIBUTE_NAME);
            string value = param.GetAttribute(XML_ATTRIBUTE_VALUE);

            switch(name) {
                // A value that does not parse leaves the index unchanged. For example, value abc
                // keeps 1, while value 3 sets 3.
                case "staranimationindex":
                    int iIndex;
                    if(int.TryParse(value, out iIndex)) {
                        StarAnimationIndex = iIndex;
                    }
                    break;
                case "tooltip":
                    if (Tooltip != null) {
                        Tooltip.LoadConfig(param);
                    }
                    break;
            }
        }

        // This is the only place the START listener is registered, so the cells get no action
        // unless LoadConfig has run first.
        AddEventListener(ElreviaEventTypes.START, OnStartGame);

        yield return new WaitForEndOfFrame();
    }

    public object GetModuleByName(string name) {
        // Parses the solutionsXML text asset again on every call and returns the document's first
        // child node. reader.Read() consumes one character before XmlReader starts, so parsing
        // begins at the second character.
        if (name.Equals("solutions")) {
            StringReader reader = new StringReader(solutionsXML.text);
            reader.Read();
            XmlReader xmlReader = XmlReader.Create(reader);
            XmlDocument document = new XmlDocument();
            document.Load(xmlReader);
            return document.FirstChild;
        }

        if(name.Equals("bubbleicon")) {
            if(Icon != null) {
                Dictionary<string, object> modules = new Dictionary<string, object>();
                modules.Add("icon", Icon);
                modules.Add("tooltip", Tooltip);

                return modules;
            }
        }

        return null;
    }

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        // The icon sprite is registered with the manager matching its tag and then hidden. Without
        // a matching manager it is left untouched.
        if(Icon != null && managers.ContainsKey(Icon.IconSprite.tag)) {
            Icon.IconSprite.enabled = true;
            managers[Icon.IconSprite.tag].AddSprite(Icon.IconSprite);
            Icon.IconSprite.Visible = false;
        }

        if(Tooltip != null) {
            yield return SingletonMonoBehaviour<AssetLoader>.Instance.StartCoroutine(Tooltip.SetSpriteManager(managers));
        }

        yield return new WaitForEndOfFrame();
    }

    private void OnStartGame(TEvent e) {
        ElreviaEvent evt = e as ElreviaEvent;
        // The listener is removed before the loops, so the attach pass runs once.
        RemoveEventListener(ElreviaEventTypes.START, OnStartGame);

        //initialize all cells with cell action
        for (int i = 0; i < evt.Game.Matrix.Width; ++i) {
            for (int j = 0; j < evt.Game.Matrix.Height; ++j) {
                // Each cell gets its own BounceCellAction instance, and all of them share the same
                // burst prefab and index.
                DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "matrix." + i + "." + j, INIT_ACTION, new BounceCellAction(BurstPrefab, StarAnimationIndex)));
            }
        }
    }

    /// <summary>
    /// The tooltip is raised by half the icon's height above the icon position, as in AllFree.
    /// </summary>
    private void ShowTooltip(TEvent e) {
        Vector3 pos = Icon.Transform.position;
        pos.y += Icon.Height / 2f;
        Tooltip.Show(pos);
    }

    private void HideTooltip(TEvent evt) {
        Tooltip.Hide();
    }
}

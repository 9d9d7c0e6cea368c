/*
 * Shows revealed power-up icons in a horizontal strip of fixed cell slots between two scroll
 * arrows. Awake checks the three prefabs, resets the collections, subscribes to plugin, reveal,
 * start, game-over and sound events, and builds the arrows and cells. Plugin icons are held hidden
 * in BubbleList until the display starts. Each one is then sent out as a BubbleEvent after a
 * configured delay and interval. Reveals add icons by name to an ordered list, and LayoutBubbles
 * reparents the window of icons starting at Index onto the cells. The arrow handlers move Index by
 * one and lay the strip out again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The class to manage the updating and selction of the power cells
/// </summary>
public class BubbleBar : DisplayElement
{
    #region Inner Classes
    #endregion

    #region Variables
    public GameObject arrowPrefab;
    public GameObject powerCellPrefab;
    public GameObject powerupRevealPrefab;

    /// <summary>
    /// Names in the order they were added; LayoutBubbles reads this order when it fills the cells,
    /// and Objects maps each name to its icon.
    /// </summary>
    private List<string> mList;
    private Dictionary<string, BubbleIcon> mObjects;
    /// <summary>
    /// Position in List of the icon shown in the first cell; LayoutBubbles keeps it between 0 and
    /// List.Count - MAX_CELLS.
    /// </summary>
    private int mIndex;
    /// <summary>
    /// Icons from loaded plugins, keyed by plugin ID, kept hidden until OnDisplayStart schedules
    /// their reveal.
    /// </summary>
    public Dictionary<string, BubbleIcon> mBubbleList;
    private float mStartDelay;
    private float mStartInterval;

    /// <summary>
    /// Fixed slot objects created once in OnAddedToState; icons are parented to these so their
    /// position comes from the slot.
    /// </summary>
    private List<BubbleIcon> mCells;
    private Arrow mLeftArrow;
    private Arrow mRightArrow;

    /// <summary>
    /// Static and overwritten by OnAddedToState from the screen width, so the value is shared by
    /// every BubbleBar, and the last one created sets it.
    /// </summary>
    private static int MAX_CELLS = 8;
    private static readonly string XML_NODE_PARAM = "param";
    private static readonly string XML_ATTRIBUTE_NAME = "name";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";
    #endregion

    #region C# Properties
    /// <summary>
    /// Unity IDE Property
    /// </summary>
    private GameObject ArrowPrefab
    {
        get { return this.arrowPrefab; }
        set { this.arrowPrefab = value; }
    }

    /// <summary>
    /// Unity IDE Property
    /// </summary>
    private GameObject PowerCellPrefab
    {
        get { return this.powerCellPrefab; }
        set { this.powerCellPrefab = value; }
    }

    /// <summary>
    /// Unity IDE Property
    /// </summary>
    private GameObject PowerUpRevealPrefab
    {
        get { return this.powerupRevealPrefab; }
        set { this.powerupRevealPrefab = value; }
    }


    //////////
    /// C#
    //////////

    private List<string> List
    {
        get { return this.mList; }
        set { this.mList = value; }
    }

    private Dictionary<string, BubbleIcon> Objects
    {
        get { return this.mObjects; }
        set { this.mObjects = value; }
    }

    private int Index
    {
        get { return this.mIndex; }
        set { this.mIndex = value; }
    }

    public Dictionary<string, BubbleIcon> BubbleList
    {
        get { return this.mBubbleList; }
        set { this.mBubbleList = value; }
    }

    /// <summary>
    /// number of seconds to wait until revealing bubbles on start
    /// </summary>
    private float StartDelay {
        get { return this.mStartDelay; }
        set { this.mStartDelay = value; }
    }

    /// <summary>
    /// interval in seconds between revealing bubbles on start
    /// </summary>
    private float StartInterval {
        get { return this.mStartInterval; }
        set{ this.mStartInterval = value; }
    }

    private List<BubbleIcon> Cells
    {
        get { return this.mCells; }
        set { this.mCells = value; }
    }

    private Arrow LeftArrow
    {
        get { return this.mLeftArrow; }
        set { this.mLeftArrow = value; }
    }

    private Arrow RightArrow
    {
        get { return this.mRightArrow; }
        set { this.mRightArrow = value; }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Prefabs are checked before anything else, because OnAddedToState at the end of this method
    /// instantiates all three without null checks.
    /// </summary>
    protected override void Awake()
    {
        if (this.ArrowPrefab == null)
        {
            throw new InvalidOperationException("Unable to create ButtonBar, it is missing a reference to a GameObject Prefab used for arrows!");
        }
        if (this.PowerCellPrefab == null)
        {
            throw new InvalidOperationException("Unable to create ButtonBar, it is missing a reference to a GameObject Prefab used for power cells!");
        }
        if (this.PowerUpRevealPrefab == null)
        {
            throw new InvalidOperationException("Unable to create ButtonBar, it is missing a reference to a GameObject Prefab used for a sound effect!");
        }

        base.Awake();
        this.List = new List<string>();
        this.Objects = new Dictionary<string, BubbleIcon>();
        this.Index = 0;
        this.BubbleList = new Dictionary<string, BubbleIcon>();
        this.Cells = new List<BubbleIcon>();
        this.StartDelay = 0.0f;
        this.StartInterval = 0.0f;

        this.AddEventListener(PluginEventTypes.LOADED, this.OnPluginLoaded);
        this.AddEventListener(BubbleEventTypes.REVEAL, this.OnRevealBubble);
        this.AddEventListener(DisplayEventTypes.START, this.OnDisplayStart);
        this.AddEventListener(ElreviaEventTypes.GAME_OVER, this.OnGameOver);
        this.AddEventListener(SoundEventTypes.INIT, this.OnSoundManagerInit);

        this.OnAddedToState();
    }

    /// <summary>
    /// Names must be unique, because Dictionary.Add throws on a duplicate key. The icon is parented
    /// to the bar first and moved onto a cell later by LayoutBubbles.
    /// </summary>
    public void AddBubble(string name, BubbleIcon icon)
    {
        this.List.Add(name);
        this.Objects.Add(name, icon);
        icon.Transform.parent = this.Transform;
        // Moves the window one step right when the list grows past the visible count. For example,
        // with 8 cells and a ninth icon, Index goes from 0 to 1 and the newest icon becomes
        // visible.
        if (this.Index < (this.List.Count - MAX_CELLS))
        {
            ++this.Index;
        }
        this.LayoutBubbles();
        this.DispatchEvent(new SoundEvent(SoundEventTypes.PLAY, "POWERUP_REVEAL"));
    }

    /// <summary>
    /// Unknown names are ignored; a removed icon's GameObject is destroyed, not only hidden.
    /// </summary>
    public void RemoveBubble(string name)
    {
        if (this.Objects.ContainsKey(name))
        {
            this.List.Remove(name);
            BubbleIcon icon = this.Objects[name];
            this.Objects.Remove(name);
            UnityEngine.Object.Destroy(icon.GameObject);
            this.LayoutBubbles();
        }
    }

    /// <summary>
    /// Icons are deactivated rather than destroyed, and both collections are replaced, so the bar
    /// forgets them while their objects stay in the scene.
    /// </summary>
    public void RemoveBubbles()
    {
        foreach (BubbleIcon icon in this.Objects.Values)
        {
            icon.GameObject.SetActiveRecursively(false);
        }
        this.List = new List<string>();
        this.Objects = new Dictionary<string, BubbleIcon>();
        this.LayoutBubbles();
    }



    /// <summary>
    /// Builds both arrows and as many cells as fit the screen, then positions them in coordinates
    /// centred on the screen. Both arrows start disabled until LayoutBubbles finds room to scroll.
    /// </summary>
    private void OnAddedToState()
    {
        GameObject prefab;
        Arrow arrow;
        BubbleIcon icon;
        float bubblesWidth;
        int iconWidth;
        int spacing;
        int offset;

        prefab = UnityEngine.Object.Instantiate(this.ArrowPrefab) as GameObject;
        arrow = prefab.GetComponent(typeof(Arrow)) as Arrow;
        prefab.name = "LeftArrow";
        arrow.Transform.parent = this.Transform;
        this.LeftArrow = arrow;

        prefab = UnityEngine.Object.Instantiate(this.ArrowPrefab) as GameObject;
        arrow = prefab.GetComponent(typeof(Arrow)) as Arrow;
        prefab.name = "RightArrow";
        arrow.Transform.parent = this.Transform;
        // The right arrow is the same prefab turned 180 degrees so it points the other way.
        arrow.Transform.Rotate(0.0f, 0.0f, 180.0f);
        this.RightArrow = arrow;

        prefab = UnityEngine.Object.Instantiate(this.PowerCellPrefab) as GameObject;
        icon = prefab.GetComponent(typeof(BubbleIcon)) as BubbleIcon;
        icon.Transform.parent = this.Transform;
        prefab.name = "Cell0";
        this.Cells.Add(icon);

        iconWidth = Mathf.CeilToInt(this.Cells[0].Width);
        // Example: a screen 1024 wide with arrows 64 wide gives 1024 - 128 - 100 = 796 pixels for
        // cells; with icons 80 wide, MAX_CELLS = floor(796/80) = 9, spacing = floor(796/9) = 88
        // and offset = 8/2 + 40 = 44.
        bubblesWidth = Screen.width - (this.LeftArrow.Width + this.RightArrow.Width) - 100;
        // At least one cell is kept even when the icon is wider than the space left.
        BubbleBar.MAX_CELLS = Math.Max(1, Mathf.FloorToInt(bubblesWidth / iconWidth));
        spacing = Mathf.FloorToInt(bubblesWidth / BubbleBar.MAX_CELLS);
        offset = (Math.Max(0, spacing - iconWidth) / 2) + (iconWidth / 2);
        for (int i = 1; i < BubbleBar.MAX_CELLS; ++i)
        {
            prefab = UnityEngine.Object.Instantiate(this.PowerCellPrefab) as GameObject;
            icon = prefab.GetComponent(typeof(BubbleIcon)) as BubbleIcon;
            icon.Transform.parent = this.Transform;
            prefab.name = "Cell" + i;
            this.Cells.Add(icon);
        }

        for (int i = 0; i < BubbleBar.MAX_CELLS; ++i)
        {
            this.Cells[i].Y = 0;
            // Cell i's centre sits after the left arrow's width, plus half the spare spacing and
            // half an icon; with the example above it is -512 + 64 + 44 + 88·i.
            this.Cells[i].X = (-Screen.width / 2) + this.LeftArrow.Width + offset + (spacing * i);
        }

        this.LeftArrow.Y = 0;
        this.LeftArrow.X = -Screen.width / 2;
        this.RightArrow.Y = this.LeftArrow.Y;
        // The right arrow mirrors the left one about the screen centre.
        this.RightArrow.X = -this.LeftArrow.X;

        this.RightArrow.AddEventListener(ButtonEventTypes.ACTIVATED, this.OnRightArrowClicked);
        this.LeftArrow.AddEventListener(ButtonEventTypes.ACTIVATED, this.OnLeftArrowClicked);

        this.LeftArrow.Enable = false;
        this.RightArrow.Enable = false;
    }

    /// <summary>
    /// Clamps Index, updates the arrows, hides every icon and shows only the window of icons that
    /// fits the cells.
    /// </summary>
    private void LayoutBubbles()
    {
        // Example: with 8 cells and 10 names, Index is capped at 2. With 3 names the result is -5,
        // which the next check lifts to 0.
        if ((this.Index + BubbleBar.MAX_CELLS) >= this.List.Count)
        {
            this.Index = this.List.Count - BubbleBar.MAX_CELLS;
        }

        if (this.Index < 0)
        {
            this.Index = 0;
        }

        if (this.Index > 0)
        {
            if (this.LeftArrow.Visible == false)
            {
                this.LeftArrow.Visible = true;
            }
        }
        else if (this.LeftArrow.GameObject.active == true)
        {
            this.LeftArrow.Visible = false;
        }

        if ((this.Index + BubbleBar.MAX_CELLS) < this.List.Count)
        {
            if (this.RightArrow.Visible == false)
            {
                this.RightArrow.Visible = true;
            }
        }
        else if (this.RightArrow.Visible == true)
        {
            this.RightArrow.Visible = false;
        }

        // Icons outside the window keep their old parent but are hidden.
        foreach (BubbleIcon icon in this.Objects.Values)
        {
            icon.Visible = false;
        }

        for (int i = 0; (i < BubbleBar.MAX_CELLS) && ((this.Index + i) < this.List.Count); ++i)
        {
            string name = this.List[this.Index + i];
            BubbleIcon icon = this.Objects[name];
            BubbleIcon cell = this.Cells[i];
            icon.IconSprite.enabled = true;
            // Parenting to a cell and zeroing X and Y puts the icon at that cell's centre.
            icon.Transform.parent = cell.Transform;
            icon.X = 0.0f;
            icon.Y = 0.0f;
            icon.Visible = true;
        }

        // Each arrow is enabled only when there is something to scroll to in its direction.
        this.LeftArrow.Enable = (this.Index > 0);
        this.RightArrow.Enable = (this.Index < (this.List.Count - BubbleBar.MAX_CELLS));
    }

    /// <summary>
    /// Registers each cell's and each arrow's sprite with the manager matching its tag, hiding the
    /// arrow sprites at first, then waits for the base registration.
    /// </summary>
    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        AssetLoader loader;

        foreach (BubbleIcon icon in this.Cells)
        {
            if (managers.ContainsKey(icon.tag))
            {
                icon.IconSprite.enabled = true;
                managers[icon.tag].AddSprite(icon.IconSprite);
            }
        }

        if (managers.ContainsKey(this.LeftArrow.ArrowSprite.tag))
        {
            this.LeftArrow.ArrowSprite.enabled = true;
            managers[this.LeftArrow.ArrowSprite.tag].AddSprite(this.LeftArrow.ArrowSprite);
            this.LeftArrow.ArrowSprite.Hide(true);
        }

        if (managers.ContainsKey(this.RightArrow.ArrowSprite.tag))
        {
            this.RightArrow.ArrowSprite.enabled = true;
            managers[this.RightArrow.ArrowSprite.tag].AddSprite(this.RightArrow.ArrowSprite);
            this.RightArrow.ArrowSprite.Hide(true);
        }

        loader = AssetLoader.Instance;
        yield return loader.StartCoroutine(base.SetSpriteManager(managers));
    }
    #endregion

    #region Parsing

    /// <summary>
    /// Reads "param" elements with name and value attributes. Entries missing an attribute, or with
    /// unknown names or unparsable integers, are skipped. Base configuration runs afterwards.
    /// </summary>
    public override IEnumerator LoadConfig(XmlNode node)
    {
        AssetLoader loader;
        XmlElement element;
        XmlNodeList paramsList;

        if (node == null)
        {
            throw new InvalidOperationException("Xml node cannot be null.");
        }
        else if (node.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }
        else if (node.HasChildNodes == false)
        {
            throw new XmlException("Unable to find exspected child nodes in node \"" + node.Name + "\".");
        }

        element = node as XmlElement;
        // GetElementsByTagName matches "param" elements at any depth under this node, not only
        // direct children.
        paramsList = element.GetElementsByTagName(BubbleBar.XML_NODE_PARAM);
        if (paramsList.Count > 0)
        {
            foreach (XmlNode paramNode in paramsList)
            {
                if (paramNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                XmlElement paramElement = paramNode as XmlElement;

                if (paramElement.HasAttribute(BubbleBar.XML_ATTRIBUTE_NAME) == false)
                {
                    continue;
                }

                if (paramElement.HasAttribute(BubbleBar.XML_ATTRIBUTE_VALUE) == false)
                {
                    continue;
                }

                string sName = paramElement.GetAttribute(BubbleBar.XML_ATTRIBUTE_NAME);
                string sValue = paramElement.GetAttribute(BubbleBar.XML_ATTRIBUTE_VALUE);

                if (sName.Equals("startdelay") == true)
                {
                    int startDelay;
                    if (int.TryParse(sValue, out startDelay) == true)
                    {
                        // Values are milliseconds; "1500" becomes 1.5 seconds.
                        this.StartDelay = startDelay / 1000.0f;
                    }
                }
                else if (sName.Equals("startinterval") == true)
                {
                    int startInterval;
                    if (int.TryParse(sValue, out startInterval) == true)
                    {
                        this.StartInterval = startInterval / 1000.0f;
                    }
                }
                else if (sName.Equals("tooltipmaxw") == true)
                {
                    int width;
                    if (int.TryParse(sValue, out width) == true)
                    {
                        // BubbleIcon.MAX_WIDTH is static, so this setting applies to every icon.
                        BubbleIcon.MAX_WIDTH = width;
                    }
                }
            }
        }


        loader = AssetLoader.Instance;
        yield return loader.StartCoroutine(base.LoadConfig(node));
    } 
    /// <summary>
    /// No display-element property keys are handled here; returning false reports every key as not
    /// set.
    /// </summary>
    protected override bool SetDisplayElementProperty(string key, object value)
    {
        return false;
    }
    #endregion

    #region Dimensions
    public override bool CanSetWidth
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Distance between the two arrows' left edges; when both arrows are the same width this equals
    /// the distance between their centres.
    /// </summary>
    public override float Width
    {
        get
        {
            return Mathf.Abs((this.LeftArrow.X - (this.LeftArrow.Width / 2.0f)) - (this.RightArrow.X - (this.RightArrow.Width / 2.0f)));
        }
        // Spreads the cells evenly across the given width. Example: width 800, arrows 40 each and
        // 8 cells 60 wide leave 800 - 80 - 480 = 240, split into 9 gaps of about 26.67.
        set
        {
            float availableWidth = value;
            availableWidth -= this.LeftArrow.Width + this.RightArrow.Width;
            availableWidth -= this.Cells[0].Width * this.Cells.Count;

            float betweenCellWidth = availableWidth / (this.Cells.Count + 1);

            float truncationOffset = 0.0f;
            float new_x = -value / 2.0f;
            new_x += truncationOffset;
            int new_x_int = Mathf.RoundToInt(new_x);
            this.LeftArrow.X = new_x_int;
            new_x += this.LeftArrow.Width + betweenCellWidth;
            foreach (BubbleIcon item in this.Cells)
            {
                new_x += truncationOffset + item.Width / 2.0f;
                new_x_int = Mathf.RoundToInt(new_x);
                item.X = new_x_int;
                // The rounding remainder of each cell position is carried into the running x so
                // pixel rounding does not build up along the row.
                truncationOffset = new_x - new_x_int;
                new_x += betweenCellWidth;
                new_x += truncationOffset + item.Width / 2.0f;
            }

            new_x += this.RightArrow.Width;
            new_x += truncationOffset;
            new_x_int = Mathf.RoundToInt(new_x);
            this.RightArrow.X = new_x_int;
        }
    }

    public override bool CanSetHeight
    {
        get { return false; }
    }

    public override float Height
    {
        // Only the right arrow and the first cell are measured, since all cells come from one
        // prefab.
        get { return Mathf.Max(this.RightArrow.Height, this.Cells[0].Height); }
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Only plugins that expose a "bubbleicon" module contribute an icon; a second plugin with the
    /// same ID would make Dictionary.Add throw.
    /// </summary>
    private void OnPluginLoaded(TEvent e)
    {
        PluginEvent plugin = e as PluginEvent;
        Dictionary<string, object> module = plugin.Data.GetModuleByName("bubbleicon") as Dictionary<string, object>;
        if (module != null)
        {
            BubbleIcon icon = module["icon"] as BubbleIcon;
            icon.Visible = false;
            this.BubbleList.Add(plugin.ID, icon);            
        }
    }

    private void OnRevealBubble(TEvent e)
    {
        BubbleEvent bubbleEvent = e as BubbleEvent;
        this.AddBubble(bubbleEvent.Name, bubbleEvent.Icon);
    }

    /// <summary>
    /// Each stored icon is dispatched with an increasing delay in dictionary enumeration order. For
    /// example, a delay of 1.0 and an interval of 0.25 give 1.0, 1.25, 1.5 and so on.
    /// </summary>
    private void OnDisplayStart(TEvent e)
    {
        float time = this.StartDelay;
        foreach (KeyValuePair<string, BubbleIcon> item in this.BubbleList)
        {
            this.DispatchEvent(new BubbleEvent(item.Key, item.Value), time);
            time += this.StartInterval;
        }
    }

    private void OnGameOver(TEvent e)
    {
        this.RemoveBubbles();
    }

    /// <summary>
    /// Registers the reveal sound under the key that AddBubble plays.
    /// </summary>
    private void OnSoundManagerInit(TEvent e)
    {
        this.DispatchEvent(new SoundEvent("POWERUP_REVEAL", this.PowerUpRevealPrefab));
    }

    /// <summary>
    /// The arrows only step Index by one; LayoutBubbles clamps it back into range.
    /// </summary>
    public void OnLeftArrowClicked(TEvent e)
    {
        --this.Index;
        this.LayoutBubbles();
    }

    public void OnRightArrowClicked(TEvent e)
    {
        ++this.Index;
        this.LayoutBubbles();
    }
    #endregion
}

/*
 * Builds a horizontal row of reel cells with spacer sprites between them, all driven by XML.
 * LoadConfig reads integer parameters and sizes the cell array to Columns and the spacer array to
 * Columns - 1. ConfigReel then creates, configures and places one cell per column, and the base
 * configuration runs last. LoadLayout clones one spacer asset per gap. SetSpriteManager registers
 * the spacers before delegating to the base. LoadConfig must run before LoadLayout and
 * SetSpriteManager, because both walk the Spacers array that LoadConfig allocates. The Width
 * setter spreads cells and spacers evenly across a requested width, snapping them to whole units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

public class ReelBar : DisplayElement
{
    private static readonly string XML_NODE_REEL = "reel";
    private static readonly string XML_NODE_REEL_SPACER = "reelspacer";
    private static readonly string XML_NODE_IDISPLAY_OBJECT_2D = "IDisplayObject2D";
    private static readonly string XML_ATTRIBUTE_NAME = "name";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";
    private static readonly string XML_NODE_PARAM = "param";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_HOFS = "hofs";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_VOFS = "vofs";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_COLS = "cols";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_HPAD = "hpad";

    /// <summary>
    /// Number of cells. It is set by the "cols" parameter and sizes both arrays.
    /// </summary>
    public int mColumns;

    /// <summary>
    /// X of the first cell during initial placement. It comes from the "hofs" parameter.
    /// </summary>
    public int mHorizontalOffset;

    /// <summary>
    /// Y given to every cell during initial placement. It comes from the "vofs" parameter.
    /// </summary>
    public int mVerticleOffset;

    /// <summary>
    /// Extra gap added after each cell's width during initial placement. It comes from the "hpad"
    /// parameter.
    /// </summary>
    public int mHorizontalPadding;

    /// <summary>
    /// Holds the node last passed to ConfigReel and is cleared in Awake.
    /// </summary>
    private XmlNode mXCfg;

    /// <summary>
    /// One cell per column, indexed by column. It is filled by ConfigReel.
    /// </summary>
    public IReelCell[] mReel;

    /// <summary>
    /// One spacer per gap between neighbouring cells, Columns - 1 in all. LoadLayout fills it.
    /// </summary>
    private IDisplayObject2D[] mSpacers;

    public ReelBar()
    {
    }

    private int Columns
    {
        get { return this.mColumns; }
        set { this.mColumns = value; }
    }

    private int HorizontalOffset
    {
        get { return this.mHorizontalOffset; }
        set { this.mHorizontalOffset = value; }
    }

    private int VerticleOffset
    {
        get { return this.mVerticleOffset; }
        set { this.mVerticleOffset = value; }
    }

    private int HorizontalPadding
    {
        get { return this.mHorizontalPadding; }
        set { this.mHorizontalPadding = value; }
    }

    private XmlNode XCfg
    {
        get { return this.mXCfg; }
        set { this.mXCfg = value; }
    }

    public IReelCell[] Reel
    {
        get { return this.mReel; }
        set { this.mReel = value; }
    }

    private IDisplayObject2D[] Spacers
    {
        get { return this.mSpacers; }
        set { this.mSpacers = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        this.XCfg = null;
    }

    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        // Slots still empty before LoadLayout fail the PackedSprite test and are skipped. So are
        // spacers whose tag has no manager.
        foreach (IDisplayObject2D ele in this.Spacers)
        {
            if (ele is PackedSprite)
            {
                PackedSprite sprite = ele as PackedSprite;
                if (managers.ContainsKey(sprite.tag))
                {
                    sprite.enabled = true;
                    managers[sprite.tag].AddSprite(sprite);
                    sprite.Hide(false);
                }
            }
        }

        // Spacers are registered first, then the base registers the rest.
        yield return AssetLoader.Instance.StartCoroutine(base.SetSpriteManager(managers));
    }

    public override IEnumerator LoadConfig(XmlNode node)
    {
        if (node == null)
        {
            throw new InvalidOperationException("Xml node cannot be null.");
        }

        if (node == null || node.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }

        if (!node.HasChildNodes)
        {
            throw new XmlException("Unable to finx exspected child nodes in node \"" + node.Name + "\".");
        }

        XmlElement element = node as XmlElement;

        // GetElementsByTagName searches all descendants, so param elements nested anywhere under
        // this node are read. A later param with the same name overrides an earlier one.
        XmlNodeList param = element.GetElementsByTagName(XML_NODE_PARAM);
        for (int index = 0; index < param.Count; ++index)
        {
            if (param[index].NodeType == XmlNodeType.Element)
            {
                XmlElement eParam = param[index] as XmlElement;

                // A param is ignored without error if it lacks either attribute, has a non-integer
                // value, or has an unrecognised name.
                if (eParam.HasAttribute(XML_ATTRIBUTE_NAME) && eParam.HasAttribute(XML_ATTRIBUTE_VALUE))
                {
                    string name = eParam.GetAttribute(XML_ATTRIBUTE_NAME);

                    int value;

                    if (int.TryParse(eParam.GetAttribute(XML_ATTRIBUTE_VALUE), out value))
                    {
                        if (name.Equals(XML_ATTRIBUTE_NAME_TYPE_HOFS))
                        {
                            this.HorizontalOffset = value;
                        }
                        else if (name.Equals(XML_ATTRIBUTE_NAME_TYPE_VOFS))
                        {
                            this.VerticleOffset = value;
                        }
                        else if (name.Equals(XML_ATTRIBUTE_NAME_TYPE_COLS))
                        {
                            this.Columns = value;
                        }
                        else if (name.Equals(XML_ATTRIBUTE_NAME_TYPE_HPAD))
                        {
                            this.HorizontalPadding = value;
                        }
                    }
                }
            }
        }
        AssetLoader loader = AssetLoader.Instance;

        // Columns must be at least 1 here, because the spacer array has Columns - 1 entries. For
        // example, cols = 5 gives 5 cells and 4 spacers.
        this.Reel = new IReelCell[this.Columns];
        this.Spacers = new IDisplayObject2D[this.Columns - 1];

        // Cells are created and added as elements before the base configuration is loaded.
        yield return loader.StartCoroutine(this.ConfigReel(node));
        yield return loader.StartCoroutine(base.LoadConfig(node));
    }

    public override IEnumerator LoadLayout(XmlElement node)
    {
        // Exactly one reelspacer element must exist anywhere under the layout node, or loading
        // stops with an exception.
        XmlNodeList cellspacers = node.GetElementsByTagName(XML_NODE_REEL_SPACER);
        if (cellspacers.Count != 1)
        {
            throw new XmlException(node.Name + " must have exactly one child node named " + XML_NODE_REEL_SPACER + ".");
        }

        XmlElement eSpacer = cellspacers[0] as XmlElement;
        XmlNodeList cellSpacerDisplayObjects = eSpacer.GetElementsByTagName(XML_NODE_IDISPLAY_OBJECT_2D);
        if (cellSpacerDisplayObjects.Count != 1)
        {
            throw new XmlException(node.Name + " must have exactly one child node named " + XML_NODE_REEL_SPACER + ", containing one node named " + XML_NODE_IDISPLAY_OBJECT_2D + ".");
        }

        eSpacer = cellSpacerDisplayObjects[0] as XmlElement;
        string sBundle = eSpacer.GetAttribute(XML_ATTRIBUTE_BUNDLE);
        string sAsset = eSpacer.GetAttribute(XML_ATTRIBUTE_ASSET);

        AssetLoader loader = AssetLoader.Instance;
        AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, sBundle, sAsset);
        // The spacer asset is loaded once and then cloned for every gap.
        yield return loader.StartCoroutine(loader.DoLoadAsset(evt));

        for (int iCol = 0; iCol < this.Spacers.Length; ++iCol)
        {
            // Each clone is parented under the bar and named by its gap index.
            GameObject clone = UnityEngine.Object.Instantiate(evt.Asset) as GameObject;
            clone.transform.parent = this.transform;
            clone.name = "eSpacer." + iCol;
            IDisplayObject2D spacer = clone.GetComponent(typeof(IDisplayObject2D)) as IDisplayObject2D;

            // The loaded spacer asset must carry an IDisplayObject2D component.
            if (spacer == null)
            {
                throw new NullReferenceException("The loaded asset for matrix eSpacer is not a IDisplayObject2D reference!");
            }
            this.Spacers[iCol] = spacer;
        }

        yield return new WaitForEndOfFrame();
        yield return loader.StartCoroutine(base.LoadLayout(node));
    }

    public override bool CanSetWidth
    {
        get { return true; }
    }

    public override float Width
    {
        get
        {
            // The width runs from the left edge of the first cell to the right edge of the last,
            // with X taken as the cell centre. For example, a first X of -100 and a last X of 100,
            // both 40 wide, give |-120 - 120| = 240.
            return Mathf.Abs((this.Reel[0].X - this.Reel[0].Width / 2f) - (this.Reel[this.Reel.Length - 1].X + this.Reel[this.Reel.Length - 1].Width / 2f));
        }

        set
        {
            // This is the centre-to-centre step and needs at least two cells. For example, a value
            // of 240 with 40-wide cells and 5 columns gives (240 - 40) / 4 = 50.
            float space = (value - this.Reel[0].Width) / (this.Reel.Length - 1);
            float rem = 0f;
            // The first cell's centre, with the bar centred on 0. A value of 240 and width 40 give
            // -120 + 20 = -100, so the cells land at -100, -50, 0, 50 and 100.
            float loc = (-value / 2f) + this.Reel[0].Width / 2f;

            foreach (IReelCell cell in this.Reel)
            {
                // The rounding remainder from the previous cell (unrounded minus rounded) is added
                // before this cell is rounded to a whole X.
                loc += rem;
                int rloc = Mathf.RoundToInt(loc);
                cell.X = rloc;

                rem = loc - rloc;

                loc += space;
            }

            rem = 0f;
            // Spacers start at the first cell's right edge and step by the same spacing. With the
            // numbers above they land at -80, -30, 20 and 70.
            loc = (-value / 2f) + this.Reel[0].Width;

            foreach (IDisplayObject2D spacer in this.Spacers)
            {
                loc += rem;
                int rloc = Mathf.RoundToInt(loc);
                spacer.X = rloc;

                rem = loc - rloc;

                loc += space;
            }

        }
    }

    public override bool CanSetHeight
    {
        get { return false; }
    }

    public override float Height
    {
        // The height is taken from the first cell alone.
        get { return this.Reel[0].Height; }
    }

    #region Private XML Processing functions

    /// <summary>
    ///  Creates and configures the reel cells from the "reel" child node.
    /// </summary>
    /// <param name="node">Xml node holding the reel configuration.</param>
    private IEnumerator ConfigReel(XmlNode node)
    {
        if (node == null)
        {
            throw new InvalidOperationException("Xml node cannot be null.");
        }

        if (node == null || node.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }

        if (!node.HasChildNodes)
        {
            throw new XmlException("Unable to finx exspected child nodes in node \"" + node.Name + "\".");
        }
        // The node is kept in XCfg before the reel element is processed.
        this.XCfg = node;

        XmlElement element = node as XmlElement;
        // Only the first reel element is used. If there is none, no cells are created and the Reel
        // slots stay null.
        XmlNodeList reelChildren = element.GetElementsByTagName(XML_NODE_REEL);
        if (reelChildren.Count > 0)
        {
            XmlElement reelElement = reelChildren[0] as XmlElement;
            AssetLoader loader = AssetLoader.Instance;
            // The reel element needs both the bundle and the asset attribute; otherwise nothing is
            // created and no error is raised.
            if (reelElement.HasAttribute(XML_ATTRIBUTE_BUNDLE) && reelElement.HasAttribute(XML_ATTRIBUTE_ASSET))
            {
                string sBundle = reelElement.GetAttribute(XML_ATTRIBUTE_BUNDLE);
                string sAsset = reelElement.GetAttribute(XML_ATTRIBUTE_ASSET);

                AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, sBundle, sAsset);
                yield return loader.StartCoroutine(loader.DoLoadAsset(evt));

                if (evt.Asset == null || !(evt.Asset is GameObject))
                {
                    throw new InvalidOperationException("Unabled to handle non " + typeof(GameObject).Name + " asset!");
                }

                GameObject asset = evt.Asset as GameObject;
                // The loaded asset is checked for an IReelCell component before any clone is made,
                // so a bad asset fails without creating instances.
                IReelCell reelCell = asset.GetComponent(typeof(IReelCell)) as IReelCell;
                if (reelCell == null)
                {
                    throw new InvalidOperationException("Unabled to create cell from asset \"" + asset.name + "\",  it does not contain the required \"" + typeof(IReelCell).Name + "\" assetPath.");
                }

                for (int i = 0; i < this.Columns; ++i)
                {
                    GameObject inst = UnityEngine.Object.Instantiate(asset) as GameObject;

                    // reelCell now refers to the clone's component, not the asset's.
                    reelCell = inst.GetComponent(typeof(IReelCell)) as IReelCell;
                    this.Reel[i] = reelCell;
                    reelCell.ID = "reel." + i;

                    IDisplayObject2D dobj = this.Reel[i];
                    DisplayElement cellElement = this.Reel[i] as DisplayElement;
                    // Cells that are not DisplayElements are stored in Reel, but they are not
                    // configured, added or placed.
                    if ((dobj != null) && (cellElement != null))
                    {
                        // Every cell is configured from the same reel element.
                        yield return loader.StartCoroutine(cellElement.LoadConfig(reelElement));
                        this.AddElement(reelCell.ID, dobj);

                        // Initial X is hofs + (width + hpad) * column. For example, hofs 10, width
                        // 40 and hpad 5 give 10, 55 and 100.
                        dobj.X = this.HorizontalOffset + (dobj.Width + this.HorizontalPadding) * i;
                        dobj.Y = this.VerticleOffset;
                        dobj.Visible = true;
                    }
                }
            }
        }
    }

    #endregion
}

/*
 * Builds a grid of cells from XML, adds a spacer sprite behind each cell, and keeps each cell's
 * touch bounds in step with every move or resize. LoadConfig reads the grid parameters, sizes the
 * jagged Cell array to Columns by Rows, then runs ConfigCell, which clones a cell prefab into each
 * slot. LoadLayout then clones one spacer per cell slot, and SetSpriteManager registers those
 * spacers. The Width and Height setters re-space columns and rows evenly and place the spacers
 * with them. Matrix events copy values into the cells and switch cells on or off by column, by row
 * or for the whole grid.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System;

public class DisplayMatrix : DisplayElement
{
    /// <summary>
    /// Public layout values; any matching param in LoadConfig overwrites them. mRows and mColumns
    /// default to 5, which is the size of the array made in Awake.
    /// </summary>
    public int mHpad;
    public int mVpad;
    public int mHofs;
    public int mVofs;
    public int mRows = 5;
    public int mColumns = 5;

    private XmlNode mXcfg;
    /// <summary>
    /// Indexed [column][row]. Slots stay null until ConfigCell fills them.
    /// </summary>
    private Cell[][] mCell;
    private Sprite2D[][] mSpacers;
    /// <summary>
    /// Extra vertical space in pixels that is counted in Height. The m2rspace param sets it, and
    /// each Height assignment changes it again.
    /// </summary>
    private int mMatrixToReelVerticalMargin = 0;

    public ParticleEffect matchEffectPrefab;
    public ParticleEffect solutionEffectPrefab;

    /// <summary>
    /// Element and attribute names the XML is matched against, using exact, case-sensitive
    /// equality.
    /// </summary>
    private static readonly string XML_NODE_PARAM = "param";
    private static readonly string XML_NODE_CELL = "cell";
    private static readonly string XML_NODE_CELL_SPACER = "cellspacer";
    private static readonly string XML_ATTRIBUTE_NAME = "name";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_HOFS = "hofs";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_VOFS = "vofs";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_ROWS = "rows";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_COLS = "cols";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_HPAD = "hpad";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_VPAD = "vpad";
    private static readonly string XML_ATTRIBUTE_NAME_TYPE_M2RSPACE = "m2rspace";
    private static readonly string XML_NODE_IDISPLAY_OBJECT_2D = "IDisplayObject2D";

    public ParticleEffect MatchEffectPrefab
    {
        get { return matchEffectPrefab; }
    }

    public ParticleEffect SolutionEffectPrefab
    {
        get { return solutionEffectPrefab; }
    }

    private int Hofs
    {
        get { return this.mHofs; }
        set { this.mHofs = value; }
    }

    private int Vofs
    {
        get { return this.mVofs; }
        set { this.mVofs = value; }
    }

    private int Rows
    {
        get { return this.mRows; }
        set { this.mRows = value; }
    }

    private int Columns
    {
        get { return this.mColumns; }
        set { this.mColumns = value; }
    }

    private int Hpad
    {
        get { return this.mHpad; }
        set { this.mHpad = value; }
    }

    private int Vpad
    {
        get { return this.mVpad; }
        set { this.mVpad = value; }
    }

    private XmlNode Xcfg
    {
        get { return this.mXcfg; }
        set { this.mXcfg = value; }
    }

    /// <summary>
    /// Callers get the live array, so writes through it change this matrix's cells.
    /// </summary>
    public Cell[][] Cell
    {
        get { return this.mCell; }
        private set { this.mCell = value; }
    }

    private Sprite2D[][] Spacers
    {
        get { return this.mSpacers; }
        set { this.mSpacers = value; }
    }

    private int MatrixToReelVerticalMargin
    {
        get { return this.mMatrixToReelVerticalMargin; }
        set { this.mMatrixToReelVerticalMargin = value; }
    }

    /// <summary>
    /// Builds a default-sized array so Cell is not null before config loads; LoadConfig replaces it
    /// once Rows and Columns are known. ENABLE and DISABLE both go to OnCellEnable, which tells
    /// them apart by event type.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.Xcfg = null;
        this.Cell = CreateMatrixArray(this.Columns, this.Rows);
        this.AddEventListener(MatrixEventTypes.LOAD, OnMatrixLoad);
        this.AddEventListener(MatrixEventTypes.ENABLE, OnCellEnable);
        this.AddEventListener(MatrixEventTypes.DISABLE, OnCellEnable);
    }

    public override IEnumerator LoadConfig(XmlNode node)
    {
        if(node == null)
        {
            throw new System.InvalidOperationException("Xml node cannot be null.");
        }

        if (node == null || node.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }

        if (node.HasChildNodes == false)
        {
            throw new XmlException("Unable to find exspected child nodes in node \"" + node.Name + "\".");
        }
        XmlElement parameterElement = (XmlElement)node;
        // GetElementsByTagName finds param elements at any depth below node, not only direct
        // children.
        XmlNodeList parameters = parameterElement.GetElementsByTagName(XML_NODE_PARAM);

        // A param is applied only if it has both a name and a value and the value parses as an
        // integer. Unknown names are ignored, and a later param with the same name overwrites an
        // earlier one.
        for (int i = 0; i < parameters.Count; ++i)
        {
            if (parameters[i].NodeType == XmlNodeType.Element)
            {
                XmlElement eParam = (XmlElement)parameters[i];
                if (eParam.HasAttribute(XML_ATTRIBUTE_NAME) && eParam.HasAttribute(XML_ATTRIBUTE_VALUE))
                {
                    string paramName = eParam.GetAttribute(XML_ATTRIBUTE_NAME);
                    int paramValue;
                    if (int.TryParse(eParam.GetAttribute(XML_ATTRIBUTE_VALUE), out paramValue))
                    {
                        if (paramName.Equals(XML_ATTRIBUTE_NAME_TYPE_HOFS))
                        {
                            this.Hofs = paramValue;
                        }
                        else if (paramName.Equals(XML_ATTRIBUTE_NAME_TYPE_VOFS))
                        {
                            this.Vofs = paramValue;
                        }
                        else if (paramName.Equals(XML_ATTRIBUTE_NAME_TYPE_ROWS))
                        {
                            this.Rows = paramValue;
                        }
                        else if (paramName.Equals(XML_ATTRIBUTE_NAME_TYPE_COLS))
                        {
                            this.Columns = paramValue;
                        }
                        else if (paramName.Equals(XML_ATTRIBUTE_NAME_TYPE_HPAD))
                        {
                            this.Hpad = paramValue;
                        }
                        else if (paramName.Equals(XML_ATTRIBUTE_NAME_TYPE_VPAD))
                        {
                            this.Vpad = paramValue;
                        }
                        else if (paramName.Equals(XML_ATTRIBUTE_NAME_TYPE_M2RSPACE))
                        {
                            this.MatrixToReelVerticalMargin = paramValue;
                        }
                    }
                }
            }
        }


       // Announces the two particle prefabs under the names "CellMatch" and "Solution" before any
       // cell exists.
       DispatchEvent(new ParticleEvent(this.MatchEffectPrefab, "CellMatch"));
       DispatchEvent(new ParticleEvent(this.SolutionEffectPrefab, "Solution"));
        AssetLoader loader = AssetLoader.Instance;
        // The array must be rebuilt from the parsed sizes before ConfigCell, which writes
        // Cell[i][j] for each i below Columns and each j below Rows. With rows=3 and cols=4 it
        // becomes four arrays of three nulls.
        this.Cell = CreateMatrixArray(this.Columns, this.Rows);
        yield return loader.StartCoroutine(ConfigCell(node));
        // The base config runs only after every cell has been created and configured.
        yield return loader.StartCoroutine(base.LoadConfig(node));
    }

    public override IEnumerator LoadLayout(XmlElement node)
    {
        // Only m2rspace is read here; LoadConfig has already handled the other params.
        XmlNodeList parameters = node.GetElementsByTagName(XML_NODE_PARAM);
        foreach(XmlNode n in parameters)
        {
            XmlElement eParam = (XmlElement)n;
            string paramName = eParam.GetAttribute(XML_ATTRIBUTE_NAME);
            string paramValue = eParam.GetAttribute(XML_ATTRIBUTE_VALUE);

            int m2rspace;
            if (paramName == XML_ATTRIBUTE_NAME_TYPE_M2RSPACE && int.TryParse(paramValue, out m2rspace))
            {
                this.mMatrixToReelVerticalMargin = m2rspace;
            }
        }

        // The search covers all descendants, so node must hold exactly one cellspacer anywhere
        // below it, with exactly one IDisplayObject2D inside that cellspacer.
        XmlNodeList cellspacers = node.GetElementsByTagName(XML_NODE_CELL_SPACER);
        if(cellspacers.Count != 1)
        {
            throw new XmlException(node.Name + " must have exactly one child node named " + XML_NODE_CELL_SPACER + ".");
        }
        XmlElement eSpacer = (XmlElement)cellspacers[0];
        XmlNodeList cellSpacerDisplayObjects = eSpacer.GetElementsByTagName(XML_NODE_IDISPLAY_OBJECT_2D);
        if(cellSpacerDisplayObjects.Count != 1)
        {
            throw new XmlException(node.Name + " must have exactly one child node named " + XML_NODE_CELL_SPACER + ", containing one node named " + XML_NODE_IDISPLAY_OBJECT_2D + ".");
        }
        eSpacer = (XmlElement)cellSpacerDisplayObjects[0];
        string sBundle = eSpacer.GetAttribute(XML_ATTRIBUTE_BUNDLE);
        string sAsset = eSpacer.GetAttribute(XML_ATTRIBUTE_ASSET);
        AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, sBundle, sAsset);
        AssetLoader loader = AssetLoader.Instance;
        // The spacer prefab is loaded once and then cloned for every cell slot.
        yield return loader.StartCoroutine(loader.DoLoadAsset(evt));

        // The spacer grid takes its size from Cell, so LoadConfig must have run first. A 5-by-5
        // matrix gives 25 clones named eSpacer.0.0 through eSpacer.4.4.
        int c = this.Cell.Length;
        int r = this.Cell[0].Length;

        Spacers = new Sprite2D[c][];
        for(int iCol = 0; iCol < c; ++iCol)
        {
            Spacers[iCol] = new Sprite2D[r];
            for(int iRow = 0; iRow < r; ++iRow)
            {
                GameObject clone = UnityEngine.Object.Instantiate(evt.Asset) as GameObject;
                clone.transform.parent = this.transform;
                clone.name = "eSpacer." + iCol + "." + iRow;
                Sprite2D spacer = clone.GetComponent(typeof(Sprite2D)) as Sprite2D;
                if(spacer == null)
                {
                    throw new NullReferenceException("The loaded asset for matrix eSpacer is not a Sprite2D reference!");
                }
                // Every spacer below row 0 draws one layer lower than the prefab's drawLayer; row
                // 0 keeps the prefab's layer.
                if(iRow != 0)
                {
                    spacer.drawLayer--;
                }
                Spacers[iCol][iRow] = spacer;
            }
        }

        // Waits until the end of the frame before running the base layout.
        yield return new WaitForEndOfFrame();

        yield return AssetLoader.Instance.StartCoroutine(base.LoadLayout(node));
    }

    /// <summary>
    /// Registers each spacer that is a PackedSprite whose tag names a known manager, then enables
    /// and unhides it. Other spacers are skipped. Expects LoadLayout to have filled Spacers.
    /// </summary>
    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        foreach (Sprite2D[] elements in Spacers)
        {
            foreach (Sprite2D ele in elements)
            {
                if (ele is PackedSprite)
                {
                    PackedSprite sprite = (PackedSprite)ele;
                    if (managers.ContainsKey(sprite.tag))
                    {
                        sprite.enabled = true;
                        managers[sprite.tag].AddSprite(sprite);
                        sprite.Hide(false);
                    }
                }
            }
        }

        yield return AssetLoader.Instance.StartCoroutine(base.SetSpriteManager(managers));
    }

    /// <summary>
    /// Moving the matrix moves its cells, so the touch bounds of each non-null cell are
    /// recalculated after base.X is set.
    /// </summary>
    public override float X
    {
        set
        {
            base.X = value;
            for (int c = 0; c < this.Cell.Length; ++c)
            {
                for (int r = 0; r < this.Cell[0].Length; ++r)
                {
                    if(this.Cell[c][r] != null)
                    {
                        this.Cell[c][r].TouchBounds = this.Cell[c][r].CalculateTouchBound();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like X: touch bounds are refreshed after the vertical move.
    /// </summary>
    public override float Y
    {
        set
        {
            base.Y = value;
            for (int c = 0; c < this.Cell.Length; ++c)
            {
                for (int r = 0; r < this.Cell[0].Length; ++r)
                {
                    if (this.Cell[c][r] != null)
                    {
                        this.Cell[c][r].TouchBounds = this.Cell[c][r].CalculateTouchBound();
                    }
                }
            }
        }
    }

    public override bool CanSetWidth
    {
        get { return true; }
    }

    public override float Width
    {
        get
        {
            // Span from the first to the last column's X, plus one cell width. Cells at -100 and
            // 100 that are 50 wide give 250.
            return Mathf.Abs(this.Cell[0][0].X - this.Cell[this.Cell.Length - 1][0].X) + this.Cell[0][0].Width;
        }

        set
        {
            // Spaces the columns evenly across value, centred on 0. paddingEach is the width left
            // after all cells, split over the Columns-1 gaps, and x starts at the centre of the
            // first cell. For example, value 250 with five 50-wide columns leaves no padding, so
            // the columns land at -100, -50, 0, 50 and 100.
            float cellWidth = this.Cell[0][0].Width;
            float paddingWidth = value - cellWidth * this.Cell.Length;
            float paddingEach = paddingWidth / (this.Cell.Length - 1);

            float roundOff = 0;
            float x = -value / 2 + cellWidth / 2;

            for (int c = 0; c < this.Cell.Length; c++)
            {
                // Positions are rounded to whole pixels. The difference between the previous
                // column's unrounded and rounded x is added to x before the next column is
                // rounded.
                x += roundOff;
                float newX = Mathf.RoundToInt(x);

                for (int r = 0; r < this.Cell[0].Length; r++)
                {
                    // Every slot in both Cell and Spacers is written here, so both grids must be
                    // full.
                    this.Cell[c][r].X = newX;
                    this.Cell[c][r].TouchBounds = this.Cell[c][r].CalculateTouchBound();

                    // Each spacer sits half a pixel to the right of its column's cells.
                    Spacers[c][r].X = newX + 0.5f;
                }

                roundOff = x - newX;
                x += paddingEach + cellWidth;
            }
        }
    }

    public override bool CanSetHeight
    {
        get { return true; }
    }

    public override float Height
    {
        get
        {
            // Vertical span of column 0's rows, plus one cell height, plus the matrix-to-reel
            // margin.
            return Mathf.Abs(this.Cell[0][0].Y - this.Cell[0][this.Cell[0].Length - 1].Y) + this.Cell[0][0].Height + this.mMatrixToReelVerticalMargin;
        }

        set
        {
            // Divides the space left over after all cells and the current margin into Rows equal
            // parts (not Rows-1) and lays rows out from the lowest y upward. Example: value 300,
            // cellHeight 50, 5 rows and margin 0 give padding 50 and paddingEach 10. The margin
            // becomes 10, y starts at (50-300)/2+10 = -115, the rows land at -115, -55, 5, 65 and
            // 125, and the getter then returns 240+50+10 = 300.
            float cellHeight = this.Cell[0][0].Height;
            float paddingHeight = value - cellHeight * this.Cell[0].Length - this.mMatrixToReelVerticalMargin;
            float paddingEach = paddingHeight / this.Cell[0].Length;

            // The margin is changed in place, so each assignment shifts it again by the rounded
            // share of whatever space remains.
            this.mMatrixToReelVerticalMargin += Mathf.RoundToInt(paddingEach);

            float roundOff = 0;
            float y = (cellHeight - value)/2 + this.mMatrixToReelVerticalMargin;

            for (int r = 0; r < this.Cell[0].Length; r++)
            {
                y += roundOff;
                float newY = Mathf.RoundToInt(y);

                for (int c = 0; c < this.Cell.Length; c++)
                {
                    this.Cell[c][r].Y = newY;
                    this.Cell[c][r].TouchBounds = this.Cell[c][r].CalculateTouchBound();

                    if (r == 0)
                    {
                        // The row-0 spacer covers the cell plus the margin. In the example above
                        // it gets height 62 and centre 25 - 115 - 35.5 = -125.5.
                        Spacers[c][r].Y = cellHeight / 2 + newY -(2 * this.mMatrixToReelVerticalMargin + 1 + cellHeight) / 2;
                        Spacers[c][r].Height = cellHeight + this.mMatrixToReelVerticalMargin + 2;
                    }
                    else
                    {
                        // Each other spacer is centred halfway between its row and the previous
                        // one, and is one row pitch plus one pixel tall. In the example, row 1
                        // gets centre -85 and height 61.
                        Spacers[c][r].Y = newY - (paddingEach + cellHeight)/2;
                        Spacers[c][r].Height = cellHeight + paddingEach + 1;
                    }
                }

                roundOff = y - newY;
                y += paddingEach + cellHeight;
            }
        }

    }

    /// <summary>
    /// Clones the prefab named by the first cell element's bundle and asset attributes into every
    /// slot of Cell, and loads each clone's config from that element. It does nothing if either
    /// attribute is missing. It rejects assets that are not GameObjects or lack a Cell component,
    /// and it requires exactly one cell element under node.
    /// </summary>
    private IEnumerator ConfigCell(XmlNode node)
    {
        if(node == null)
        {
            throw new System.InvalidOperationException("Xml node cannot be null.");
        }

        if (node == null || node.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        }

        if (node.HasChildNodes == false)
        {
            throw new XmlException("Unable to finx exspected child nodes in node \"" + node.Name + "\".");
        }
        XmlElement element = (XmlElement)node;
        // The stored node is read again below to look up the cell element a second time.
        this.Xcfg = element;
        XmlNodeList cellElements = element.GetElementsByTagName(XML_NODE_CELL);
        XmlElement eCell = (XmlElement)cellElements[0];
        AssetLoader loader = AssetLoader.Instance;

        if (eCell.HasAttribute(XML_ATTRIBUTE_BUNDLE) && eCell.HasAttribute(XML_ATTRIBUTE_ASSET))
        {
            string sBundle = eCell.GetAttribute(XML_ATTRIBUTE_BUNDLE);
            string sAsset = eCell.GetAttribute(XML_ATTRIBUTE_ASSET);
            AssetLoadEvent evt = new AssetLoadEvent(AssetLoadEventTypes.LOAD, sBundle, sAsset);
            yield return loader.StartCoroutine(loader.DoLoadAsset(evt));

            if (evt.Asset == null || !(evt.Asset is GameObject))
            {
                throw new System.InvalidOperationException("Unabled to handle non " + typeof(GameObject).Name + " asset!");
            }

            if (this.Xcfg.NodeType != XmlNodeType.Element)
            {
                throw new System.InvalidOperationException("Unabled to handle non " + typeof(XmlElement).Name + " nodes!");
            }

            XmlElement eConfig = (XmlElement)this.Xcfg;
            XmlNodeList cellElementsList = eConfig.GetElementsByTagName(XML_NODE_CELL);
            if (cellElementsList.Count != 1 || cellElementsList[0].NodeType != XmlNodeType.Element)
            {
                throw new System.InvalidOperationException("Unabled to handle XmlElement, it requires a child with name \"" + XML_NODE_CELL + "\".");
            }
            XmlElement cellElement = (XmlElement)cellElementsList[0];

            GameObject asset = (GameObject)evt.Asset;
            Cell cell = (Cell)asset.GetComponent(typeof(Cell));
            if (cell == null)
            {
                throw new System.InvalidOperationException("Unabled to create cell from asset \"" + asset.name + "\",  it does not contain the required \"" + typeof(Cell).Name + "\" assetPath.");
            }

            // Each clone is registered and named "ID.column.row" and placed on a fixed grid. With
            // Hofs 10, width 40 and Hpad 5, column 2 sits at 10 + 45 × 2 = 100. A clone without a
            // Cell component leaves its slot null.
            for (int i = 0; i < this.Columns; i++)
            {
                for (int j = 0; j < this.Rows; j++)
                {
                    string cellId = this.ID + "." + i + "." + j;
                    GameObject inst = UnityEngine.Object.Instantiate(asset) as GameObject;
                    cell = inst.GetComponent(typeof(Cell)) as Cell;
                    if (cell != null)
                    {
                        this.Cell[i][j] = cell;
                        AddElement(cellId, cell);
                        cell.ID = cellId;
                        cell.name = cellId;
                        cell.X = this.Hofs + (cell.Width + this.Hpad) * i;
                        cell.Y = this.Vofs + (cell.Height + this.Vpad) * j;

                        yield return loader.StartCoroutine(cell.LoadConfig(cellElement));
                        cell.Visible = true;
                    }
                }
                // Yields once after each finished column, so the instantiation is spread across
                // frames.
                yield return new WaitForEndOfFrame();
            }
            

            // An integer width or height attribute on the matrix element re-lays the grid through
            // the Width and Height setters, replacing the Hofs/Hpad and Vofs/Vpad placement above.
            int w;
            if (element.HasAttribute(XML_ATTRIBUTE_WIDTH) && int.TryParse(element.GetAttribute(XML_ATTRIBUTE_WIDTH), out w))
            {
                this.Width = w;
            }
            int h;
            if (element.HasAttribute(XML_ATTRIBUTE_HEIGHT) && int.TryParse(element.GetAttribute(XML_ATTRIBUTE_HEIGHT), out h))
            {
                this.Height = h;
            }
        }
    }

    /// <summary>
    /// Returns c column arrays, each with r null slots, indexed [column][row].
    /// </summary>
    private Cell[][] CreateMatrixArray(int c, int r)
    {
        Cell[][] retVal = new Cell[c][];
        for (int i = 0; i < c; i++)
        {
            retVal[i] = new Cell[r];
        }
        return retVal;
    }

    private void OnMatrixLoad(TEvent e)
    {
        MatrixEvent evt = e as MatrixEvent;
        // Copies only the overlap of the two grids. A matrix 6 wide and 4 high, copied into a
        // 5-by-5 display, updates 5 columns by 4 rows and leaves row 4 unchanged.
        for (int i = 0; i < Math.Min(evt.Matrix.Width, this.Columns); i++)
        {
            for (int j = 0; j < Math.Min(evt.Matrix.Height, this.Rows); j++)
            {
                this.Cell[i][j].Value = evt.Matrix.Cell[i][j].Value;
            }
        }
    }

    private void OnCellEnable(TEvent e)
    {
        MatrixEvent evt = e as MatrixEvent;
        bool enable = evt.MatrixEventType == MatrixEventTypes.ENABLE;
        // A Column or Row of -1 selects the whole range; any other value selects that single
        // index, with the end clamped to the last valid index.
        int SC = (evt.Column != -1) ? evt.Column : 0;
        int EC = (evt.Column != -1) ? evt.Column : this.Columns - 1;
        // A column past the end clamps EC below SC, so the loop does nothing. For example, Column
        // 7 with 5 columns gives SC 7 and EC 4.
        EC = Math.Min(EC, this.Columns - 1);
        int SR = (evt.Row != -1) ? evt.Row : 0;
        int ER = (evt.Row != -1) ? evt.Row : this.Rows - 1;
        ER = Math.Min(ER, this.Rows - 1);

        for (int c = SC; c <= EC; c++)
        {
            for (int r = SR; r <= ER; r++)
            {
                this.Cell[c][r].Enable = enable;
            }
        }
    }
}

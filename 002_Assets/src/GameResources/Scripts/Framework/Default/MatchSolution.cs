/*
 * Describes one winning pattern read from an XML element: a name, a value, a priority, a fullcard
 * flag, a list of cells from <match> descendants, and name/value pairs from <param> descendants.
 * MatchPattern tests a GameMatrix against it by checking that every listed cell inside the grid
 * carries a given state string. Solutions sort by Priority, ascending. Clone copies the cell list
 * and the parameter table, so the copy can be changed on its own.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class MatchSolution : IComparable<MatchSolution>
{
    private static readonly string XML_ATTRIBUTE_NAME = "name";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";
    private static readonly string XML_ATTRIBUTE_PRIORITY = "priority";
    private static readonly string XML_ATTRIBUTE_FULLCARD = "fullcard";
    private static readonly string XML_NODE_MATCH = "match";
    private static readonly string XML_NODE_PARAM = "param";

    private string mName;
    private int mValue;
    private bool mEnable;
    private List<OrderColumnRow> mMatch;
    private Dictionary<string, string> mParam;
    private int mPriority;
    private bool mFullCard;

    public MatchSolution(XmlNode xml)
    {
        Name = null;
        Value = 0;
        // Defaults stay in place for any attribute missing from the XML. A null node leaves the
        // solution with no cells and no parameters.
        Enable = true;
        Match = null;
        Param = null;
        Priority = 0;
        FullCard = false;

        if(xml != null)
        {
            Init(xml);
        }
    }

    /// <summary>
    /// Clone builds its copy through this constructor and then sets every field, including
    /// FullCard, which this constructor leaves at its default.
    /// </summary>
    protected MatchSolution()
    {
        Name = null;
        Value = 0;
        Enable = true;
        Match = null;
        Param = null;
        Priority = 0;
    }

    #region Properties

    public string Name
    {
        get { return mName; }
        private set { mName = value; }
    }

    public int Value
    {
        get { return mValue; }
        set { mValue = value; }
    }

    public bool Enable
    {
        get { return mEnable; }
        set { mEnable = value; }
    }

    internal List<OrderColumnRow> Match
    {
        get { return mMatch; }
        private set { mMatch = value; }
    }

    public Dictionary<string, string> Param
    {
        get { return mParam; }
        private set { mParam = value; }
    }

    public int Priority
    {
        get { return mPriority; }
        private set { mPriority = value; }
    }

    public bool FullCard
    {
        get { return mFullCard; }
        private set { mFullCard = value; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// 解析XML
    /// </summary>
    /// <param name="xml">xml结点</param>
    public void Init(XmlNode xml)
    {
        // Nodes that are not elements are ignored entirely. Attributes are applied only when
        // present, and for the numbers and the flag only when they parse, so a bad value keeps the
        // previous setting.
        if (xml.NodeType == XmlNodeType.Element)
        {
            XmlElement element = xml as XmlElement;

            if (element.HasAttribute(XML_ATTRIBUTE_NAME))
            {
                Name = element.GetAttribute(XML_ATTRIBUTE_NAME);
            }

            int value;
            if (element.HasAttribute(XML_ATTRIBUTE_VALUE) &&
                int.TryParse(element.GetAttribute(XML_ATTRIBUTE_VALUE), out value))
            {
                Value = value;
            }

            int priority;
            if (element.HasAttribute(XML_ATTRIBUTE_PRIORITY) &&
                int.TryParse(element.GetAttribute(XML_ATTRIBUTE_PRIORITY), out priority))
            {
                Priority = priority;
            }

            bool fullcard;
            if (element.HasAttribute(XML_ATTRIBUTE_FULLCARD) &&
                bool.TryParse(element.GetAttribute(XML_ATTRIBUTE_FULLCARD), out fullcard))
            {
                FullCard = fullcard;
            }

            // GetElementsByTagName searches all descendants in document order, not only direct
            // children. The element needs at least one child node, because Match is only created
            // here and is sorted after both blocks.
            if (element.HasChildNodes)
            {
                Match = new List<OrderColumnRow>();

                XmlNodeList nodes = element.GetElementsByTagName(XML_NODE_MATCH);
                for (int idx = 0; idx < nodes.Count; idx++)
                {
                    if (nodes[idx].Name.Equals(XML_NODE_MATCH) && nodes[idx].NodeType == XmlNodeType.Element)
                    {
                        Match.Add(new OrderColumnRow(nodes[idx] as XmlElement));
                    }
                }
            }

            if (element.HasChildNodes)
            {
                Param = new Dictionary<string, string>();

                // A param entry needs both a name and a value attribute. A repeated name makes
                // Dictionary.Add throw ArgumentException.
                XmlNodeList nodes = element.GetElementsByTagName(XML_NODE_PARAM);
                for (int idx = 0; idx < nodes.Count; idx++)
                {
                    if (nodes[idx].NodeType == XmlNodeType.Element)
                    {
                        XmlElement temp = nodes[idx] as XmlElement;
                        if (temp.HasAttribute(XML_ATTRIBUTE_NAME) && temp.HasAttribute(XML_ATTRIBUTE_VALUE))
                        {
                            Param.Add(temp.GetAttribute(XML_ATTRIBUTE_NAME), temp.GetAttribute(XML_ATTRIBUTE_VALUE));

                        }
                    }
                }
            }
            // OrderColumnRow compares in reverse, so this leaves the cells in descending Order:
            // orders 1, 3, 2 become 3, 2, 1.
            Match.Sort();
        }
    }

    public MatchSolution Clone()
    {
        MatchSolution result = new MatchSolution();
        result.Name = Name;
        result.Value = Value;
        result.Enable = Enable;
        result.Priority = Priority;
        result.FullCard = FullCard;

        if (Match == null)
        {
            result.Match = null;
        }
        else
        {
            result.Match = new List<OrderColumnRow>(Match.Count);
            foreach (OrderColumnRow orc in Match)
            {
                result.Match.Add(orc.Clone());
            }
        }

        if (Param == null)
        {
            result.Param = null;
        }
        else
        {
            result.Param = new Dictionary<string, string>(Param.Count);
            foreach (KeyValuePair<string, string> p in Param)
            {
                result.Param.Add(p.Key, p.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Expects Match and Param to have been created by Init. For a solution named a with value 5,
    /// one cell and one param, the text looks like {name:a, value:5, enable:True, match:[  {
    /// order:1, col:0, row:2 } ], param:[ k:v] }.
    /// </summary>
    public override string ToString()
    {
        string result = "{";

        result += "name:" + Name + ", ";
        result += "value:" + Value + ", ";
        result += "enable:" + Enable + ", ";

        result += "match:[ ";
        if (Match.Count > 0)
        {
            result += " { order:" + Match[0].Order + ", col:" + Match[0].Column + ", row:" + Match[0].Row + " } ";
            for (int i = 1; i < Match.Count; i++)
            {
                result += ", { order:" + Match[i].Order + ", col:" + Match[i].Column + ", row:" + Match[i].Row + " } ";
            }
        }

        result += "], ";

        result += "param:[ ";
        bool frist = true;
        foreach (KeyValuePair<string, string> p in Param)
        {
            result += (frist ? string.Empty : ", ") + p.Key + ":" + p.Value;
            frist = false;
        }
        result += "]";

        result += " }";

        return result;
    }

    /// <summary>
    /// A cell whose column or row is at or beyond the matrix width or height is skipped and counts
    /// as matching. An empty cell list therefore matches any matrix. With cells (0,1) and (3,1) on
    /// a 2-column grid, only (0,1) is checked.
    /// </summary>
    public bool MatchPattern(GameMatrix matrix, string match_state)
    {
        for (int i = 0; i < Match.Count; i++)
        {
            if (Match[i].Column < matrix.Width &&
                Match[i].Row < matrix.Height &&
                matrix.Cell[Match[i].Column][Match[i].Row].State != match_state)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sorts ascending by Priority, so List.Sort puts the lowest priority first.
    /// </summary>
    public int CompareTo(MatchSolution other)
    {
        return Priority.CompareTo(other.Priority);
    }

    #endregion Methods
}

/*
 * Holds one grid position with an ordering number, read from the order, col and row attributes of
 * an XML element. Attributes that are missing or fail to parse as integers keep the defaults given
 * to the constructor, which are 0 when none are given.
 */
using System.Xml;

public class OrderColumnRow : System.IComparable<OrderColumnRow>
{
    private static readonly string XML_ATTRIBUTE_ORDER = "order";
    private static readonly string XML_ATTRIBUTE_COL = "col";
    private static readonly string XML_ATTRIBUTE_ROW = "row";

    private int mOrder;
    private int mColumn;
    private int mRow;

    public OrderColumnRow(XmlElement element)
    {
        Order = 0;
        Column = 0;
        Row = 0;
        Parse(element);
    }

    public OrderColumnRow(XmlElement element, int defaultOrder, int defaultColumn, int defaultRow)
    {
        Order = defaultOrder;
        Column = defaultColumn;
        Row = defaultRow;
        Parse(element);
    }

    /// <summary>
    /// Used by Clone to copy the three values without any XML.
    /// </summary>
    private OrderColumnRow(int order, int column, int row)
    {
        Order = order;
        Column = column;
        Row = row;
    }

    #region Properties

    public int Order
    {
        get { return mOrder; }
        set { mOrder = value; }
    }

    public int Column
    {
        get { return mColumn; }
        set { mColumn = value; }
    }

    public int Row
    {
        get { return mRow; }
        set { mRow = value; }
    }
    #endregion Properties

    #region Methods

    public OrderColumnRow Clone()
    {
        return new OrderColumnRow(Order, Column, Row);
    }

    /// <summary>
    /// Each attribute is handled on its own, so one bad attribute does not stop the others from
    /// being read.
    /// </summary>
    private void Parse(XmlElement element)
    {
        int order;
        if (element.HasAttribute(XML_ATTRIBUTE_ORDER) &&
            int.TryParse(element.GetAttribute(XML_ATTRIBUTE_ORDER), out order))
        {
            Order = order;
        }

        int column;
        if (element.HasAttribute(XML_ATTRIBUTE_COL) &&
            int.TryParse(element.GetAttribute(XML_ATTRIBUTE_COL), out column))
        {
            Column = column;
        }

        int row;
        if (element.HasAttribute(XML_ATTRIBUTE_ROW) &&
            int.TryParse(element.GetAttribute(XML_ATTRIBUTE_ROW), out row))
        {
            Row = row;
        }
    }

    public int CompareTo(OrderColumnRow other)
    {
        // Compares the other item to this one, which reverses the natural order, so sorting a list
        // puts the higher Order first: orders 1, 3, 2 sort to 3, 2, 1. Equal orders compare as 0.
        return other.Order.CompareTo(Order);
    }
    #endregion Methods
}

/*
 * Holds an ordering number, a type string and a numeric value read from the order, type and value
 * attributes of an XML element. Missing or unparsable attributes keep the constructor's defaults.
 * Sorting puts the higher Order first.
 */
using System;
using System.Xml;

public class OrderTypeValue : IComparable<OrderTypeValue>
{
    private static readonly string XML_ATTRIBUTE_ORDER = "order";
    private static readonly string XML_ATTRIBUTE_TYPE = "type";
    private static readonly string XML_ATTRIBUTE_VALUE = "value";

    private int mOrder;
    private string mType;
    private double mValue;

    public OrderTypeValue(XmlElement element)
    {
        Order = 0;
        Type = null;
        Value = 0;
        Parse(element);
    }

    /// <summary>
    /// defaultValue is an int and is widened to double. It is kept only if the value attribute is
    /// missing or does not parse.
    /// </summary>
    public OrderTypeValue(XmlElement element, int defaultOrder, string defaultType, int defaultValue)
    {
        Order = defaultOrder;
        Type = defaultType;
        Value = defaultValue;
        Parse(element);
    }

    public OrderTypeValue(int order, string type, double value)
    {
        Order = order;
        Type = type;
        Value = value;
    }

    #region Properties
    public int Order
    {
        get { return mOrder; }
        set { mOrder = value; }
    }

    public string Type
    {
        get { return mType; }
        set { mType = value; }
    }

    public double Value
    {
        get { return mValue; }
        set { mValue = value; }
    }

    #endregion Properties

    #region Methods
    public OrderTypeValue Clone()
    {
        return new OrderTypeValue(Order, Type, Value);
    }

    private void Parse(XmlElement element)
    {
        int order;
        if (element.HasAttribute(XML_ATTRIBUTE_ORDER) &&
            int.TryParse(element.GetAttribute(XML_ATTRIBUTE_ORDER), out order))
        {
            Order = order;
        }

        // Type needs no parsing, so any attribute that is present overrides the default.
        if (element.HasAttribute(XML_ATTRIBUTE_TYPE))
        {
            Type = element.GetAttribute(XML_ATTRIBUTE_TYPE);
        }

        double value;
        // double.TryParse without a culture argument reads the text with the current culture's
        // number format, so the decimal separator it accepts follows that culture.
        if (element.HasAttribute(XML_ATTRIBUTE_VALUE) &&
            double.TryParse(element.GetAttribute(XML_ATTRIBUTE_VALUE), out value))
        {
            Value = value;
        }
    }

    public int CompareTo(OrderTypeValue other)
    {
        // Reversed comparison: orders 1, 3, 2 sort to 3, 2, 1.
        return other.Order.CompareTo(Order);
    }
    #endregion Methods
}

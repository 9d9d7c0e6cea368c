/*
 * Holds one step of a pattern reveal: a grid cell given as column and row, its place in the
 * sequence and a delay. Sorting compares Order in reverse, so a sorted list runs from the highest
 * Order to the lowest.
 */
using System;

public class PatternRevealInstruction : IComparable<PatternRevealInstruction>
{
    private int mOrder;
    private int mRow;
    private int mColumn;
    private float mDelay;

    /// <summary>
    /// Takes column before row, the reverse of the field order above.
    /// </summary>
    public PatternRevealInstruction(int order, int column, int row, float delay)
    {
        Order = order;
        Column = column;
        Row = row;
        Delay = delay;
    }

    public int Order
    {
        get { return this.mOrder; }
        private set { this.mOrder = value; }
    }

    public int Row
    {
        get { return this.mRow; }
        private set { this.mRow = value; }
    }

    public int Column
    {
        get { return this.mColumn; }
        private set { this.mColumn = value; }
    }

    public float Delay
    {
        get { return this.mDelay; }
        private set { this.mDelay = value; }
    }

    public int CompareTo(PatternRevealInstruction other)
    {
        return other.Order.CompareTo(this.Order);
    }
}

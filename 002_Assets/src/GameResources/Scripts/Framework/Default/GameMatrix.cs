/*
 * A grid of symbol cells, indexed column first, that can be filled with random values distinct
 * within each column and copied deeply. Each column owns a block of ColumnSpan values, of which
 * only the first UseSpan are drawn, so values never collide across columns. MatrixState holds a
 * cell's value and a state string.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMatrix
{
    /// <summary>
    /// Random never produces 0, because it adds 1, so this value marks a cell that was never
    /// filled.
    /// </summary>
    public static readonly int EMPTY_VALUE = 0;
    public static readonly string DEFAULT_STATE = string.Empty;

    private int mColumnSpan;
    private int mUseSpan;
    private MatrixState[][] mCell;

    public GameMatrix(int columns, int rows, int columnSpan, int useSpan)
    {
        // The spans are clamped. columnSpan is raised to at least rows, and a useSpan of 0 or
        // less, or one above columnSpan, becomes columnSpan. With rows 3, columnSpan 2 and useSpan
        // 0, both end up as 3.
        if (columnSpan < rows)
        {
            columnSpan = rows;
        }
        if (useSpan <= 0)
        {
            useSpan = columnSpan;
        }
        if (useSpan > columnSpan)
        {
            useSpan = columnSpan;
        }

        ColumnSpan = columnSpan;
        UseSpan = useSpan;
        Cell = new MatrixState[columns][];
        for (int i = 0; i < columns; i++)
        {
            Cell[i] = new MatrixState[rows];
            for (int j = 0; j < Cell[i].Length; j++)
            {
                Cell[i][j] = new MatrixState();
            }
        }
    }

    #region Properties

    public int ColumnSpan
    {
        get { return mColumnSpan; }
        private set { mColumnSpan = value; }
    }

    public int UseSpan
    {
        get { return mUseSpan; }
        private set { mUseSpan = value; }
    }

    public int Width
    {
        get { return Cell.Length; }
    }

    public int Height
    {
        // Reads the first column, so the grid needs at least one column.
        get { return Cell[0].Length; }
    }

    public MatrixState[][] Cell
    {
        get { return mCell; }
        private set { mCell = value; }
    }

    #endregion Properties

    #region Methods

    public void Random()
    {
        for (int column = 0; column < Width; column++)
        {
            // Candidate offsets run from 0 to UseSpan-1. Each drawn offset is removed, so a column
            // gets distinct values. UseSpan must be at least Height, or the list runs out before
            // the column is filled.
            List<int> rows = new List<int>(UseSpan);
            for (int index = 0; index < UseSpan; index++)
            {
                rows.Add(index);
            }

            for (int row = 0; row < Height; row++)
            {
                // UnityEngine.Random.value can be exactly 1, so Min keeps the index inside the
                // list.
                int index = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * rows.Count), rows.Count - 1);
                int current = rows[index];
                rows.RemoveAt(index);

                // With ColumnSpan 10, column 2 and offset 4, the value is 1 + 20 + 4 = 25. Column
                // 2 can only hold values from 21 to 20 + UseSpan.
                Cell[column][row].Value = 1 + column * ColumnSpan + current;
                Cell[column][row].State = DEFAULT_STATE;
            }
        }
    }

    public GameMatrix Clone()
    {
        // The already clamped spans pass through the constructor unchanged. Each cell is then
        // replaced by its own copy, so the clone shares no MatrixState with this grid.
        GameMatrix mat = new GameMatrix(Width, Height, ColumnSpan, UseSpan);

        for (int i = 0; i < Width; i++)
            for (int j = 0; j < Height; j++)
            {
                mat.Cell[i][j] = Cell[i][j].Clone();
            }

        return mat;
    }

    #endregion Methods
}

public class MatrixState
{
    private int mValue;
    private string mState;

    public MatrixState()
    {
        Value = GameMatrix.EMPTY_VALUE;
        State = GameMatrix.DEFAULT_STATE;
    }

    public MatrixState(int value, string state)
    {
        Value = value;
        State = state;
    }

    #region Properties

    public int Value
    {
        get { return mValue; }
        set { mValue = value; }
    }

    public string State
    {
        get { return mState; }
        set { mState = value; }
    }
    #endregion Properties

    #region Methods

    public MatrixState Clone()
    {
        return new MatrixState(Value, State);
    }
    #endregion Methods
}

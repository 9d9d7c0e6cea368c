/// <summary>
/// Event tied to a GameMatrix and optionally a cell in it. Constructors fill in the arguments given
/// and default Matrix to null and Column and Row to -1, so a column-only event has Row -1. All four
/// values, the type included, are publicly readable and privately set. Clone passes them to the
/// widest constructor, reusing the same matrix reference, and ToString prints for example
/// "[MatrixEvent matrix=... column=2 row=-1 ...]" with the base parameters last.
/// </summary>
public class MatrixEvent : StateEvent
{
	private MatrixEventTypes mMatrixEventType;
	private GameMatrix mMatrix;
	private int mColumn;
	private int mRow;
	
	public MatrixEvent( MatrixEventTypes type ) : base( type )
	{
		MatrixEventType = type;
		Matrix = null;
		Column = -1;
		Row = -1;
	}
	
	public MatrixEvent( MatrixEventTypes type, GameMatrix matrix ) : base( type )
	{
		MatrixEventType = type;
		Matrix = matrix;
		Column = -1;
		Row = -1;
	}
	
	public MatrixEvent( MatrixEventTypes type, GameMatrix matrix, int col ) : base( type )
	{
		MatrixEventType = type;
		Matrix = matrix;
		Column = col;
		Row = -1;
	}
	
	public MatrixEvent( MatrixEventTypes type, GameMatrix matrix, int col, int row ) : base( type )
	{
		MatrixEventType = type;
		Matrix = matrix;
		Column = col;
		Row = row;
	}
	
	public MatrixEventTypes MatrixEventType
	{ 
		get { return mMatrixEventType; }
		private set { mMatrixEventType = value; }
	}
	
	public GameMatrix Matrix
	{ 
		get { return mMatrix; }
		private set { mMatrix = value; }
	}
	
	public int Column
	{ 
		get { return mColumn; }
		private set { mColumn = value; }
	}
	
	public int Row
	{ 
		get { return mRow; }
		private set { mRow = value; }
	}
	
	public override TEvent Clone()
	{
		return new MatrixEvent( MatrixEventType, Matrix, Column, Row );
	}
	
	public override string ToString()
	{
		return "[" + GetType().Name + " " + GetParamString() + "]";
	}
	
	protected override string GetParamString()
	{
		return "matrix=" + Matrix + " column=" + Column + " row=" + Row + " " + base.GetParamString();
	}
}

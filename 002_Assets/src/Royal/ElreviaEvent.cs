/// <summary>
/// Event carrying its type, a column, a row, an IElreviaGameCore and an untyped argument object.
/// Each constructor sets every field, using -1 for an omitted column or row and null for an omitted
/// game or argument, so -1 marks a coordinate that was not given. The type is publicly readable
/// through ElreviaEventType. Clone passes all five values to the widest constructor, sharing the
/// game and argument references, and GetParamString lists column, row, game and args before the
/// base parameters.
/// </summary>
public class ElreviaEvent : StateEvent
{
	private ElreviaEventTypes mElreviaEventType;
	private int mColumn;
	private int mRow;
	private IElreviaGameCore mGame;
	private object mElreviaArgs;
	
	public ElreviaEvent( ElreviaEventTypes type ) : base( type )
	{
		ElreviaEventType = type;
		Column = -1;
		Row = -1;
		Game = null;
		ElreviaArgs = null;
	}
	
	public ElreviaEvent( ElreviaEventTypes type, int column ) : base( type )
	{
		ElreviaEventType = type;
		Column = column;
		Row = -1;
		Game = null;
		ElreviaArgs = null;
	}
	
	public ElreviaEvent( ElreviaEventTypes type, int column, int row ) : base( type )
	{
		ElreviaEventType = type;
		Column = column;
		Row = row;
		Game = null;
		ElreviaArgs = null;
	}
	
	public ElreviaEvent( ElreviaEventTypes type, int column, int row, IElreviaGameCore game ) : base( type )
	{
		ElreviaEventType = type;
		Column = column;
		Row = row;
		Game = game;
		ElreviaArgs = null;
	}
	
	public ElreviaEvent( ElreviaEventTypes type, int column, int row, IElreviaGameCore game, object elreviaArgs ) : base( type )
	{
		ElreviaEventType = type;
		Column = column;
		Row = row;
		Game = game;
		ElreviaArgs = elreviaArgs;
	}
	
	public ElreviaEventTypes ElreviaEventType
	{ get { return mElreviaEventType; } private set { mElreviaEventType = value; } }
	
	public int Column
	{ get { return mColumn; } private set { mColumn = value; } }
	
	public int Row
	{ get { return mRow; } private set { mRow = value; } }
	
	public IElreviaGameCore Game
	{ get { return mGame; } private set { mGame = value; } }

	public object ElreviaArgs
	{ get { return mElreviaArgs; } private set { mElreviaArgs = value; } }
	
	public override TEvent Clone()
	{ return new ElreviaEvent( ElreviaEventType, Column, Row, Game, ElreviaArgs ); }
	
	public override string ToString()
	{ return "[" + GetType().Name + " " + GetParamString() + "]"; }
	
	protected override string GetParamString()
	{ return "column=" + Column + " row=" + Row + " game=" + Game + " elreviaArgs=" + ElreviaArgs + " " + base.GetParamString(); }
}

/// ------------------------------------------------------------------------------------------------
/// ElreviaEventMatchArgs
/// ------------------------------------------------------------------------------------------------
public class ElreviaEventMatchArgs
{
	/// <summary>
	/// Value and ReelId are set only here because their setters are private, so an instance does
	/// not change after construction.
	/// </summary>
	public ElreviaEventMatchArgs( string value, int reelId )
	{
		Value = value;
		ReelId = reelId;
	}
	
	public string Value { get { return mValue; } private set { mValue = value; } }
		
	public int ReelId { get { return mReelId; } private set { mReelId = value; } }
	
	
	private string mValue;
	private int mReelId;
}

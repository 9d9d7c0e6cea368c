/*
 * Holds a challenge's date, target score, powerup names and reward map, read from the JSON keys
 * chal_date, chal_score, powerups and rewards. Opt-in serialization limits Json.NET to the
 * properties marked JsonProperty, so the DateTime value travels only through Date, and
 * DefaultConfiguration is not serialized at all. Entries sort by their DateTime.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[JsonObject(MemberSerialization.OptIn)]
public class ElreviaMatchConfiguration : IComparable<ElreviaMatchConfiguration>, ICloneable
{
	#region Private Members
	private DateTime mDateTime;
	private int mScore;
	private string[] mPowerups;
	private Dictionary<string,string> mRewards;
	private bool mDefaultConfiguration = false;
	#endregion
#region Constructors
	public ElreviaMatchConfiguration()
	{
		this.DateTime = DateTime.MinValue;
		this.Score = 0;
		this.Powerups = new string[0];
		this.Rewards = new Dictionary<string,string>();
		this.DefaultConfiguration = false;
	}
	
	public ElreviaMatchConfiguration(DateTime date, int score, string[] powerups, Dictionary<string,string> rewards)
	{
		this.DateTime = date;
		this.Score = score;
		this.Powerups = powerups;
		this.Rewards = rewards;
		this.DefaultConfiguration = false;
	}
	#endregion
#region Public Properties
	public DateTime DateTime
	{
		get {
			return this.mDateTime;
		}
		set {
			this.mDateTime = value;
		}
	}
	
	/// <summary>
	/// The getter serializes DateTime to a quoted ISO string and keeps the text between the opening
	/// quote and the 'T', which is the year-month-day part. The setter expects that dash-separated
	/// text and stores 23:59:59 on that day. Fewer than three parts or a non-numeric part throws.
	/// </summary>
	[CustomJsonDeserialize("chal_date")]
	[JsonProperty("chal_date")]
	public string Date
	{
		get {
			string dateString = JsonConvert.SerializeObject(this.DateTime, new IsoDateTimeConverter());
			dateString = dateString.Substring(1,dateString.IndexOf('T')-1);
			return dateString;
		}
		set {
			string[] splitDate = value.Split(new char[] {'-'});
			this.DateTime = new DateTime(int.Parse(splitDate[0]), int.Parse(splitDate[1]), int.Parse(splitDate[2]), 23, 59, 59);
		}
	}
	
	[CustomJsonDeserialize("chal_score")]
	[JsonProperty("chal_score")]
	public int Score
	{
		get {
			return this.mScore;
		}
		set {
			this.mScore = value;
		}
	}
	
	[JsonProperty("powerups")]
	[CustomJsonDeserialize("powerups")]
	public string[] Powerups
	{
		get {
			return this.mPowerups;
		}
		set {
			this.mPowerups = value;
		}
	}
	
	[JsonProperty("rewards")]
	[CustomJsonDeserialize("rewards")]
	public Dictionary<string,string> Rewards
	{
		get {
			return this.mRewards;
		}
		set {
			this.mRewards = value;
		}
	}
	
	/// <summary>
	/// False for both a null and an empty array.
	/// </summary>
	public bool HasPowerups
	{
		get { return	this.Powerups != null && this.Powerups.Length > 0; }
	}
	
	public bool DefaultConfiguration
	{
		get { return this.mDefaultConfiguration; }
		set { this.mDefaultConfiguration = value; }
	}
	#endregion
#region ICloneable implementation
	/// <summary>
	/// The clone shares the Powerups array and the Rewards dictionary, and it does not copy
	/// DefaultConfiguration, which the constructor resets to false.
	/// </summary>
	public object Clone ()
	{
		return new ElreviaMatchConfiguration(this.DateTime, this.Score, this.Powerups, this.Rewards);
	}
	#endregion
#region IComparable<ElreviaMatchConfiguration> implementation
	public int CompareTo (ElreviaMatchConfiguration other)
	{
		return DateTime.Compare(this.DateTime, other.DateTime);
	}
	#endregion
#region implemented abstract members of object
	/// <summary>
	/// Each powerup is followed by a comma and a space, the last one included.
	/// </summary>
	public override string ToString ()
	{
		string result = "\tchal_date: " + this.Date + "\n";
		result += "\tchal_score: " + this.Score + "\n";
		
		result += "\tpowerups: [";
		foreach(string s in this.Powerups){
			result += ( s + ", ");
		}
		result += "]\n";
		
		result += "\trewards: [";
		
		foreach (KeyValuePair<string,string> p in this.Rewards){
			result += "\n\t\t" + p.Key + " = " + p.Value;
		}
		result += "]\n";
		
		return result;
	}
	#endregion
}

/*
 * Holds one leaderboard row as strings mapped to the JSON keys user_name, top_score and rank, and
 * orders rows by rank.
 */
using System;
using Newtonsoft.Json;

public class ElreviaLeaderboardEntry : IComparable<ElreviaLeaderboardEntry>, ICloneable
{
	#region Private Members
	private string mUsername;
	private string mScore;
	private string mRank;
	
	#endregion

	#region Constructors
	/// <summary>
	/// Username starts null while Score and Rank start empty, so CompareTo can run on a fresh
	/// entry.
	/// </summary>
	public ElreviaLeaderboardEntry()
	{
		this.Username = null;
		this.Score = string.Empty;
		this.Rank = string.Empty;
	}

	public ElreviaLeaderboardEntry(string username, string score, string rank)
	{
		this.Username = username;
		this.Score = score;
		this.Rank = rank;
	}
	#endregion

	#region Public Properties
	[CustomJsonDeserialize("user_name")]
	[JsonProperty("user_name")]
	public string Username
	{
		get { return this.mUsername; }
		set { this.mUsername = value; }
	}

	[CustomJsonDeserialize("top_score")]
	[JsonProperty("top_score")]
	public string Score
	{
		get { return this.mScore; }
		set { this.mScore = value; }
	}

	[JsonProperty("rank")]
	[CustomJsonDeserialize("rank")]
	public string Rank
	{
		get { return this.mRank; }
		set { this.mRank = value; }
	}
	#endregion

	#region ICloneable implementation
	public object Clone ()
	{
		return new ElreviaLeaderboardEntry(this.Username, this.Score, this.Rank);
	}
	#endregion

	#region IComparable<ElreviaLeaderboardEntry> implementation
	/// <summary>
	/// Compares numerically when both ranks parse as integers, so "9" sorts before "10". Otherwise
	/// it falls back to string comparison, where "10" sorts before "9". other must not be null, and
	/// a null Rank on this entry throws.
	/// </summary>
	public int CompareTo (ElreviaLeaderboardEntry other)
	{
		int thisRank;
		int otherRank;
		if (int.TryParse (this.Rank, out thisRank) && int.TryParse(other.Rank, out otherRank)) {
			return thisRank.CompareTo(otherRank);
		}
		return this.Rank.CompareTo(other.Rank);
	}
	#endregion

	#region implemented abstract members of object
	public override string ToString ()
	{
		string result = "\tplayer_username: " + this.Username + "\n";
		result += "\t\tplayer_score: " + this.Score + "\n";
		result += "\t\tplayer_rank: " + this.Rank + "\n";
		return result;
	}
	#endregion
}

/*
 * Builds the USER_LB message, which asks for a page of the leaderboard by record count and offset.
 * The reply fills in the total list size, that page's entries and the player's rank. Offset is
 * both sent and read back, while Count is only sent. Total, the entries and the rank are only
 * read.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[JsonObject(MemberSerialization=MemberSerialization.OptIn, Id = "USER_LB")]
public class ElreviaJSONUserLBMessage : ElreviaJSONBaseMessage
{
	private int mCount;
	private int mOffset;
	private int mTotal;
	private ElreviaLeaderboardEntry[] mPlayerEntries;
	private int mPlayerRank;

	/// <summary>
	/// Total and PlayerRank stay 0 until a reply sets them.
	/// </summary>
	public ElreviaJSONUserLBMessage() : base(ElreviaJSONMessageTypes.USER_LB)
	{
		this.Count = 0;
		this.Offset = 0;
		this.PlayerEntries = new ElreviaLeaderboardEntry[0];
	}

	public ElreviaJSONUserLBMessage(int count, int offset) : base(ElreviaJSONMessageTypes.USER_LB)
	{
		this.Count = count;
		this.Offset = offset;
		this.PlayerEntries = new ElreviaLeaderboardEntry[0];
	}

	private ElreviaJSONUserLBMessage(int count, int offset, ElreviaLeaderboardEntry[] playerEntries) : base(ElreviaJSONMessageTypes.USER_LB)
	{
		this.Count = count;
		this.Offset = offset;
		this.PlayerEntries = playerEntries;
	}

    /**********************************************************************
                Public Properties
    **********************************************************************/
	[JsonProperty("rec_count")]
	public int Count
	{
		get { return mCount; }
		set { mCount = value; }
	}

    /// <summary>
    /// Present in both directions, so a reply can overwrite the offset that was requested.
    /// </summary>
    [JsonProperty("offset")]
	[CustomJsonDeserialize("offset")]
	public int Offset
	{
		get { return mOffset; }
		set { mOffset = value; }
	}

	[CustomJsonDeserialize("listsize")]
	public int Total
	{
		get { return mTotal; }
		set { mTotal = value; }
	}

	/// <summary>
	/// Filled by ParseArray as an ElreviaLeaderboardEntry array built from the list of objects; an
	/// empty list leaves the previous entries.
	/// </summary>
	[CustomJsonDeserialize("lb_list")]
	public ElreviaLeaderboardEntry[] PlayerEntries
	{
		get { return mPlayerEntries; }
		set { mPlayerEntries = value; }
	}

	[CustomJsonDeserialize("player_rank")]
	public int PlayerRank
	{
		get { return mPlayerRank; }
		set { mPlayerRank = value; }
	}

    /**********************************************************************
                Inherited Methods
    **********************************************************************/
	public override System.Object Clone()
	{
		// The private constructor takes no total or rank, so the initializer copies them; the
		// entries array is shared.
		return new ElreviaJSONUserLBMessage(this.Count, this.Offset, this.PlayerEntries) { Total = this.Total, PlayerRank = this.PlayerRank };
	}

	public override string ToString()
	{
		string returnStr = base.ToString();
		returnStr += "\ntotal: " + Total;
		returnStr += "\nrank: " + PlayerRank;
		returnStr += "\ncount: " + Count;
		returnStr += "\noffset: " + Offset +
			"\nlb_list:\n";
		foreach (ElreviaLeaderboardEntry entry in PlayerEntries)
		{
			returnStr += entry.ToString() + "\n\n";
		}
		return returnStr;
	}
}

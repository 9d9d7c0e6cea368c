/*
 * Serializable leaderboard row in which only name, rank and score are read or written by Json.NET,
 * because serialization is opt-in. The default constructor gives a null name, rank -1 and score 0.
 * Clone builds a new entry from the same three values.
 */
using System;
using Newtonsoft.Json;

#region Serializable Container Classes

/// <summary>
/// Container for an entry you are retrieving from the friend leaderboard.
/// </summary>
[JsonObject(MemberSerialization.OptIn, Id = "FirendLeaderboardEntry")]
public class FriendLeaderboardEntry : ICloneable {
    #region Constructor
    public FriendLeaderboardEntry() {
        Name = null;
        Rank = -1;
        Score = 0;
    }
    
    public FriendLeaderboardEntry(string name, int rank, int score) {
        Name = name;
        Rank = rank;
        Score = score;
    }
    #endregion Constructor

    [JsonProperty("name")]
    public string Name { 
        get {
            return mName;
        }
        set {
            mName = value;
        }
    }

    [JsonProperty("rank")]
    public int Rank {
        get {
            return mRank;
        }
        set {
            mRank = value;
        }
    }
    
    [JsonProperty("score")]
    public int Score {
        get {
            return mScore;
        }
        set {
            mScore = value;
        }
    }

    /// <summary>
    /// The result is a distinct object, so changing the clone's rank or score leaves the original
    /// untouched.
    /// </summary>
    public object Clone() {
        return new FriendLeaderboardEntry(Name, Rank, Score);
    }
	
	#region Private Members
	private string mName;
	private int mRank;
	private int mScore;
	#endregion
}
#endregion // Serializable Container Classes

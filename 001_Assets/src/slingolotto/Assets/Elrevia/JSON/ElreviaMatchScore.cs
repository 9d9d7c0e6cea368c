/*
 * Holds one match result: when it was played, the player's score and the challenge score, reward
 * and acceptance data, and an expiry time. Setting Date always recomputes Expire through the
 * ElreviaChallengeManager singleton, so every constructor, Clone and the DateTimeISO setter need
 * that singleton to be available. Json.NET writes only the JsonProperty members. BeatChallenge,
 * Rewards and AcceptedString carry only the custom deserialization attribute.
 */
using System;

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[JsonObject(MemberSerialization.OptIn, Id="MATCH_SCORE")]
public class ElreviaMatchScore : ICloneable 
{
	#region Private Members
	private DateTime mDate;
	private DateTime mExpire;
	private int mScore;
	private int mChallengeScore;
	private Dictionary<string,string> mRewards;
	private int mBeatChallenge;
	private bool mAccepted;
	#endregion

	#region Constructors
	public ElreviaMatchScore()
	{
		this.Date = DateTime.Now;
		this.Score = 0;
		this.ChallengeScore = 0;
		this.Rewards = new Dictionary<string,string>();
	}

	public ElreviaMatchScore(int score)
	{
		this.Date = DateTime.Now;
		this.Score = score;
		this.ChallengeScore = 0;
		this.Rewards = new Dictionary<string,string>();
	}

	public ElreviaMatchScore(int score, int challengeScore)
	{
		this.Date = DateTime.Now;
		this.Score = score;
		this.ChallengeScore = challengeScore;
		this.Rewards = new Dictionary<string,string>();
	}
	
	private ElreviaMatchScore(DateTime date, int score, int challengeScore, Dictionary<string,string> results)
	{
		this.Date = date;
		this.Score = score;
		this.ChallengeScore = challengeScore;
		this.Rewards = results;
	}
	#endregion

	#region Public Properties
	[JsonProperty("datetime")]
	[CustomJsonDeserialize("datetime")]
	public string DateTimeISO {
		// Gives the date and time separated by a space, without quotes or fractional seconds, by
		// swapping the 'T' and cutting from after the opening quote to just before the '.'.
		get {
			string formattedDate = JsonConvert.SerializeObject(this.Date, new IsoDateTimeConverter());
			formattedDate = formattedDate.Replace('T', ' ');
			formattedDate = formattedDate.Substring( 1, formattedDate.IndexOf('.')-1 );
			return formattedDate;
		}
		// Rebuilds a full ISO string from the space-separated input. It borrows the suffix from
		// the current time, from the '.' onward including the closing quote, swaps every space for
		// 'T' and parses the result. Date is first set to now, so Expire is computed twice.
		set {
			string formattedDate = JsonConvert.SerializeObject(DateTime.Now, new IsoDateTimeConverter());
			this.Date = JsonConvert.DeserializeObject<DateTime>(formattedDate);
			int extraIndex = formattedDate.IndexOf('.');
			string extra = formattedDate.Substring(extraIndex, formattedDate.Length-extraIndex);
			
			string dateString = "\"" + value + extra;
			dateString = dateString.Replace(' ', 'T');
			
			Date = JsonConvert.DeserializeObject<DateTime>(dateString);
		}
	}
	
	public DateTime Date
	{
		get {
			return this.mDate;
		}
		set {
			this.mDate = value;
			this.Expire = SingletonMonoBehaviour<ElreviaChallengeManager>.Instance.ScoreExpirationDate(value);
		}
	}

	[CustomJsonDeserialize("score")]
	[JsonProperty("score")]
	public int Score
	{
		get {
			return this.mScore;
		}
		set {
			this.mScore = value;
		}
	}

	[CustomJsonDeserialize("challengeScore")]
	[JsonProperty("challengeScore")]
	public int ChallengeScore
	{
		get {
			return this.mChallengeScore;
		}
		set {
			this.mChallengeScore = value;
		}
	}

	[CustomJsonDeserialize("beat_challenge")]
	public int BeatChallenge
	{
		get { return this.mBeatChallenge; }
		set { this.mBeatChallenge = value; }
	}

	[CustomJsonDeserialize("tz")]
	[JsonProperty("tz")]
	public int TimeZone
	{
		// Only the whole-hour part of the local offset at Date, so a +5:30 zone reports 5; with no
		// setter, reading JSON never changes it.
		get { return System.TimeZone.CurrentTimeZone.GetUtcOffset(this.Date).Hours; }
	}


	[CustomJsonDeserialize("rewards")]
	public Dictionary<string, string> Rewards
	{
		get { return this.mRewards; }
		set { this.mRewards = value; }
	}

	[CustomJsonDeserialize("accepted")]
	public string AcceptedString
	{
		// "1" or any other positive number means accepted and "0" does not; non-numeric text
		// throws FormatException.
		set { this.Accepted = int.Parse(value) > 0; }
	}

	public bool Accepted
	{
		get { return mAccepted; }
		private set { mAccepted = value; }
	}

	public DateTime Expire
	{
		get { return mExpire; }
		private set { mExpire = value; }
	}

	public bool IsExpired
	{
		get { return this.Expire.CompareTo(DateTime.Now) < 0; }
	}

	public bool WillExpireToday
	{
		// TimeSpan.Days truncates, so any remaining time under a full day gives true, for example
		// 23 hours gives Days 0. An already expired score has a negative span and also gives true.
		get { TimeSpan timeToExpire = this.Expire.Subtract(DateTime.Now);
			  return timeToExpire.Days < 1;}
	}
	#endregion

	#region ICloneable implementation
	public object Clone ()
	{
		return new ElreviaMatchScore(this.Date, this.Score, this.ChallengeScore, this.Rewards) { BeatChallenge = this.BeatChallenge, Accepted = this.Accepted };
	}
	#endregion
	#region implemented abstract members of object
	public override string ToString ()
	{
		return "[Date: " + this.Date.ToString("d") + ", Score: " + this.Score + " Beat Challenge: " + this.BeatChallenge + "]";
	}
	#endregion
}

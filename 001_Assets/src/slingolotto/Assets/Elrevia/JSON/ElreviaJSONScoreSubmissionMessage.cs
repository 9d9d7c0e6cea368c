/*
 * Builds the SCORE_SUBMIT message, which keeps the scores to send in a list. The list is exposed
 * as an array for the outgoing "scores" field, and the server's "results" array is read back into
 * the same object. ToString renders the message through Serialize.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using System.IO;

[JsonObject(MemberSerialization = MemberSerialization.OptIn, Id = "SCORE_SUBMIT")]
public class ElreviaJSONScoreSubmissionMessage : ElreviaJSONBaseMessage
{
	/// <summary>
	/// Backing list for both ScoreList and Scores.
	/// </summary>
	private List<ElreviaMatchScore> mScores;

	private ElreviaMatchScore[] mResults;

	public ElreviaJSONScoreSubmissionMessage() : base(ElreviaJSONMessageTypes.SCORE_SUBMIT)
	{
		ScoreList = new List<ElreviaMatchScore>();
	}

	public ElreviaJSONScoreSubmissionMessage(ElreviaMatchScore[] matches) : base(ElreviaJSONMessageTypes.SCORE_SUBMIT)
	{
		// New list to not copy pointers of matches
		ScoreList = new List<ElreviaMatchScore>(matches);
	}

	private ElreviaJSONScoreSubmissionMessage(ElreviaMatchScore[] matches, ElreviaMatchScore[] results) : base(ElreviaJSONMessageTypes.SCORE_SUBMIT)
	{
		Scores = matches;
		Results = results;
	}

	/**********************************************************************
                Public Properties
    **********************************************************************/
	public List<ElreviaMatchScore> ScoreList
	{
		get { return mScores; }
		private set { mScores = value; }
	}

	[JsonProperty("scores")]
	public ElreviaMatchScore[] Scores
	{
		// Each get returns a new array, so changes to it do not reach the list; the setter copies
		// its input into a new list.
		get { return mScores.ToArray(); }
		set { mScores = new List<ElreviaMatchScore>(value); }
	}

	[CustomJsonDeserialize("results")]
	public ElreviaMatchScore[] Results
	{
		get { return mResults; }
		set { mResults = value; }
	}

	/**********************************************************************
                Inherited Methods
    **********************************************************************/
	public override System.Object Clone()
	{
		// Scores already returns a fresh array and the private constructor copies it into a new
		// list, so the clone's scores are independent; Results is shared.
		return new ElreviaJSONScoreSubmissionMessage(this.Scores.Clone() as ElreviaMatchScore[], this.Results);
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		StringWriter sw = new StringWriter(sb);
		// Serialize writes into an indented JsonTextWriter over a StringWriter; CloseOutput closes
		// the StringWriter as well, whose text ToString still returns.
		using (JsonWriter writer = new JsonTextWriter(sw))
		{
			writer.CloseOutput = true;
			writer.Formatting = Formatting.Indented;
			
			Serialize(writer);
			writer.Flush();
			writer.Close();
		}

		return sw.ToString();
	}
}

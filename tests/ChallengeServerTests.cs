/*
 * The first test works on ElreviaJSONEvent alone: it serializes a request, clones it as a response
 * and deserializes a reply array into the clone's messages. The other two boot the Player against
 * a local ElreviaServer, started on a fresh data folder and disposed in finally, and listen
 * through the EventSystem singleton for RESPONSE and ERROR events filtered by message type. The
 * cached scores are checked across reboots that reuse the Player data folder returned by
 * Harness.Boot.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The JSON exchange with the challenge server: the wire format, routing by message type, and the cached scores.
public class ChallengeServerTests
{
	[Fact]
	public void MessagesGoOutInTheWireFormatAndRepliesFillThemInOrder()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		ElreviaJSONEvent request = new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] {
			new ElreviaJSONUserAuthMessage("device", "print"), new ElreviaJSONUserLBMessage(5, 2), new ElreviaJSONReqChalCfg(new DateTime(2026, 3, 4, 10, 0, 0)) });

		JObject wire = JObject.Parse(request.Serialize());
		// The wire object has one key per message type, in the order the messages were given.
		Assert.Equal(new[] { "USER_AUTH", "USER_LB", "REQ_CHAL_CFG" }, new List<string>(((IDictionary<string, JToken>)wire).Keys));
		Assert.Equal("print", (string)wire["USER_AUTH"]["fingerprint"]);
		Assert.Equal("device", (string)wire["USER_AUTH"]["device_id"]);
		Assert.Equal(5, (int)wire["USER_LB"]["rec_count"]);
		// The challenge date goes out as year/month/day with slashes, although the reply below
		// uses dashes.
		Assert.Equal("2026/03/04", (string)wire["REQ_CHAL_CFG"]["date"]);

		request.JSONEventType = JSONEventTypes.RESPONSE;
		// The type is changed before cloning, so the clone starts as a RESPONSE that holds the
		// same three message types.
		ElreviaJSONEvent reply = (ElreviaJSONEvent)request.Clone();
		// The reply entries fill the clone's messages in order, and a success of "true" becomes
		// the bool Success.
		reply.Deserialize("[{\"msg_type\":\"USER_AUTH\",\"success\":\"true\"}," +
			"{\"msg_type\":\"USER_LB\",\"offset\":2,\"listsize\":7,\"lb_list\":[{\"user_name\":\"ann\",\"top_score\":\"900\",\"rank\":\"1\"},{\"user_name\":\"bob\",\"top_score\":\"800\",\"rank\":\"2\"}],\"player_rank\":2}," +
			"{\"msg_type\":\"REQ_CHAL_CFG\",\"configurations\":[{\"chal_date\":\"2026-03-04\",\"chal_score\":1500,\"powerups\":[\"JOKER\"],\"rewards\":{\"coins\":\"10\"}}]}]");

		Assert.Equal(JSONEventTypes.RESPONSE, reply.JSONEventType);
		Assert.True(((ElreviaJSONUserAuthMessage)reply.Messages[0]).Success);
		ElreviaJSONUserLBMessage board = (ElreviaJSONUserLBMessage)reply.Messages[1];
		// listsize 7 becomes Total, player_rank 2 becomes PlayerRank, and lb_list fills
		// PlayerEntries in its own order.
		Assert.Equal(7, board.Total);
		Assert.Equal(2, board.PlayerRank);
		Assert.Equal(new[] { "ann", "bob" }, Array.ConvertAll(board.PlayerEntries, entry => entry.Username));
		ElreviaMatchConfiguration challenge = ((ElreviaJSONReqChalCfg)reply.Messages[2]).Configurations[0];
		Assert.Equal(new DateTime(2026, 3, 4), challenge.DateTime.Date);
		Assert.Equal(1500, challenge.Score);
		Assert.Equal(new[] { "JOKER" }, challenge.Powerups);
		Assert.Equal("10", challenge.Rewards["coins"]);
		// The request's own auth message is still unsuccessful, so filling the clone left the
		// original messages unchanged.
		Assert.False(((ElreviaJSONUserAuthMessage)request.Messages[0]).Success);
	}

	// A reply reaches the listeners of each message type it carries, and those of every type.
	[Fact]
	public void RepliesReachTheListenersOfTheirMessageTypes()
	{
		ElreviaServer.Server server = new ElreviaServer.Server();
		server.Start(0, Harness.NewDataDir(), null);
		try
		{
			Harness.Boot(server.BaseUrl, true);
			EventSystem events = SingletonMonoBehaviour<EventSystem>.Instance;
			List<string> heard = new List<string>();
			// Two listeners filter on one message type each, one takes every RESPONSE, and one
			// waits for an ERROR about ASSET_LIST.
			events.AddEventListener(JSONEventTypes.RESPONSE, e => heard.Add("asset"), ElreviaJSONMessageTypes.ASSET_LIST);
			events.AddEventListener(JSONEventTypes.RESPONSE, e => heard.Add("leaderboard"), ElreviaJSONMessageTypes.USER_LB);
			events.AddEventListener(JSONEventTypes.RESPONSE, e => heard.Add("any " + ((ElreviaJSONEvent)e).Messages.Count));
			events.AddEventListener(JSONEventTypes.ERROR, e => heard.Add("error"), ElreviaJSONMessageTypes.ASSET_LIST);

			events.DispatchEvent(new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] { new ElreviaJSONAssetMessage(ElreviaAssetPacks.medium) }));
			Simulation.Run(0.2f);
			// The asset reply reaches the catch-all listener, which reports one message, before
			// the ASSET_LIST listener; the USER_LB listener stays silent.
			Assert.Equal(new[] { "any 1", "asset" }, heard);

			heard.Clear();
			// Pointing the client at a port where no server is expected turns the same request
			// into an ERROR, and only the error listener hears it.
			ElreviaJsonClient.Instance.postUrl = "http://localhost:1/json";
			events.DispatchEvent(new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] { new ElreviaJSONAssetMessage(ElreviaAssetPacks.medium) }));
			Simulation.Run(0.2f);
			Assert.Equal(new[] { "error" }, heard);
		}
		finally
		{
			server.Dispose();
		}
	}

	// Scores played offline are kept across runs until they expire, and submitted with the sign-in.
	[Fact]
	public void CachedScoresAreKeptAndTheUnexpiredOnesSubmitted()
	{
		ElreviaServer.Server server = new ElreviaServer.Server();
		server.Start(0, Harness.NewDataDir(), null);
		try
		{
			// The true argument boots offline. Boot returns the data folder so that the second
			// boot can read what was cached.
			string data = Harness.Boot(server.BaseUrl, true);
			ElreviaChallengeManager manager = ElreviaChallengeManager.Instance;
			manager.Init();
			manager.CurrentScore = new ElreviaMatchScore(1200, 1000);
			manager.CacheCurrentScore();
			ElreviaMatchScore old = new ElreviaMatchScore(900, 1000);
			// This score is dated one day past the validity window, so it counts as expired after
			// reloading.
			old.Date = DateTime.Now.AddDays(-manager.ScoreSubmissionValidForDays - 1);
			manager.CurrentScore = old;
			manager.CacheCurrentScore();
			// Caching consumes the current score and leaves none.
			Assert.Null(manager.CurrentScore);

			Harness.Boot(server.BaseUrl, false, data);
			manager = ElreviaChallengeManager.Instance;
			manager.Init();
			// Both scores survive the reboot in the order they were cached, the expired one
			// included.
			Assert.Equal(new[] { 1200, 900 }, Array.ConvertAll(manager.Scores, s => s.Score));
			Assert.False(manager.Scores[0].IsExpired);
			Assert.True(manager.Scores[1].IsExpired);

			ElreviaJSONScoreSubmissionMessage result = null;
			SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(JSONEventTypes.RESPONSE,
				e => result = (ElreviaJSONScoreSubmissionMessage)((ElreviaJSONEvent)e).Messages[0], ElreviaJSONMessageTypes.SCORE_SUBMIT);
			manager.CurrentScore = new ElreviaMatchScore(500, 1000);
			manager.SubmitScores(true);
			Simulation.Run(0.2f);
			// The submission sends the current score first and then the unexpired cached 1200; the
			// expired 900 is left out, and one result comes back for each score sent.
			Assert.Equal(new[] { 500, 1200 }, Array.ConvertAll(result.Scores, s => s.Score));
			Assert.Equal(2, result.Results.Length);

			manager.ClearScores();
			Harness.Boot(server.BaseUrl, false, data);
			ElreviaChallengeManager.Instance.Init();
			// ClearScores reaches the saved copy too, so after another reboot the list is empty.
			Assert.Empty(ElreviaChallengeManager.Instance.Scores);
		}
		finally
		{
			server.Dispose();
		}
	}
}

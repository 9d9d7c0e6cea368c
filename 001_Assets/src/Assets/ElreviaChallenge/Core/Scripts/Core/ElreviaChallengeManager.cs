/*
 * Init reads the stored challenges and scores and subscribes to REQ_CHAL_CFG responses, which
 * replace and store the challenges; until it runs, both arrays are empty. Current picks the
 * challenge dated today and swaps in the cheat power-ups when both cheat keys allow it. GameMode
 * comes from the stored fingerprint and the network state. CurrentScore is either sent by
 * SubmitScores, together with the unexpired cached scores, or appended to Scores by
 * CacheCurrentScore, which also saves them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using UnityEngine;

// The player's session with the challenge server: sign-in, the daily challenges and the scores waiting to be
// submitted. What it keeps across runs is in PlayerPrefs.
public class ElreviaChallengeManager : SingletonMonoEventDispatcher<ElreviaChallengeManager>
{
	public enum VideoAdProviders
	{
		YuMe,
		BrightRoll,
	}

	#region Constants
	private const string FINGERPRINT_KEY = "FINGERPRINT";
	private const string DEVICE_ID_KEY = "DEVICE_ID";
	private const string CHALLENGES_KEY = "CHALLENGES";
	private const string SCORES_KEY = "CACHED_SCORES";
	/// <summary>
	/// Read as an int; any value above 0 turns cheats on.
	/// </summary>
	private const string CHEATS_ENABLED_KEY = "PPK_CHEATS_ENABLED";
	/// <summary>
	/// The key's presence alone makes CheatConfig non-null, even when it holds an empty string.
	/// </summary>
	private const string CHEAT_POWERUPS_KEY = "PPK_CHEAT_POWERUPS";
	/// <summary>
	/// ScoreExpirationDate adds this many days, so a score made at 18:00 expires at 18:00 three
	/// days later.
	/// </summary>
	private const int SCORE_SUBMISSION_VALID_FOR_DAYS = 3;
	#endregion

	#region Private Members
	private ElreviaMatchConfiguration[] mConfigurations = new ElreviaMatchConfiguration[0];
	private ElreviaMatchScore[] mScores = new ElreviaMatchScore[0];
	private ElreviaMatchScore mCurrentScore;
	/// <summary>
	/// This value is not stored, so each run starts at MinValue until a REQ_CHAL_CFG response
	/// arrives.
	/// </summary>
	private DateTime mTimeOfLastUpdate = DateTime.MinValue;
	private VideoAdProviders mVideoAdProvider = VideoAdProviders.YuMe;
	#endregion

	#region Public Properties
	public string Fingerprint
	{
		get { return PlayerPrefs.GetString(FINGERPRINT_KEY, null); }
		set
		{
			// Null or empty removes the key, so HasUserFingerprint turns false and GameMode
			// becomes GUEST.
			if (string.IsNullOrEmpty(value))
			{
				PlayerPrefs.DeleteKey(FINGERPRINT_KEY);
			}
			else
			{
				PlayerPrefs.SetString(FINGERPRINT_KEY, value);
			}
		}
	}

	public bool HasUserFingerprint
	{
		get { return !string.IsNullOrEmpty(Fingerprint); }
	}

	public string DeviceID
	{
		get
		{
			// The first read makes a GUID and stores it; later reads return that same id.
			if (!PlayerPrefs.HasKey(DEVICE_ID_KEY))
			{
				PlayerPrefs.SetString(DEVICE_ID_KEY, Guid.NewGuid().ToString());
			}
			return PlayerPrefs.GetString(DEVICE_ID_KEY);
		}
	}

	public bool HasNetworkConnection
	{
		get
		{
			// NotReachable is the only other state, so without a network a signed-in player is
			// OfflineMode.
			return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
				|| Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		}
	}

	public bool HasGameAssets
	{
		get { return PlayerPrefs.GetInt("ASSET_VERSION", -1) > -1; }
	}

	public bool HasDailyChallenge
	{
		get { return Current != null; }
	}

	public DateTime TimeOfLastUpdate
	{
		get { return mTimeOfLastUpdate; }
		private set { mTimeOfLastUpdate = value; }
	}

	// Today's challenge, with the cheat power-ups when the cheats are on; null when there is none.
	public ElreviaMatchConfiguration Current
	{
		get
		{
			// Only the local calendar day is compared, so a challenge dated 00:00 today matches
			// until midnight; the first match wins.
			foreach (ElreviaMatchConfiguration configuration in mConfigurations)
			{
				if (configuration.DateTime.Date == DateTime.Now.Date)
				{
					if (PlayerPrefs.GetInt(CHEATS_ENABLED_KEY, 0) > 0 && CheatConfig != null)
					{
						// A new object is built on each read: the date, score and rewards come
						// from today's challenge, and the power-ups from the cheat list.
						return new ElreviaMatchConfiguration(configuration.DateTime, configuration.Score, CheatConfig.Powerups, configuration.Rewards);
					}
					return configuration;
				}
			}
			return null;
		}
	}

	public ElreviaGameMode GameMode
	{
		get
		{
			if (!HasUserFingerprint)
			{
				return ElreviaGameMode.GUEST;
			}
			return HasNetworkConnection ? ElreviaGameMode.ONLINE : ElreviaGameMode.OfflineMode;
		}
	}

	public ElreviaMatchScore[] Scores
	{
		get { return mScores; }
		set { mScores = value; }
	}

	public ElreviaMatchScore CurrentScore
	{
		get { return mCurrentScore; }
		set { mCurrentScore = value; }
	}

	public int ScoreSubmissionValidForDays
	{
		get { return SCORE_SUBMISSION_VALID_FOR_DAYS; }
	}

	public bool AdsEnabled
	{
		get
		{
			// This works only on Android: every read looks up the activity's static _Instance and
			// asks it, and the using blocks release both Java references afterwards.
			using (AndroidJavaClass activityClass = new AndroidJavaClass(SingletonMonoBehaviour<GameStateMachine>.Instance.PackageName + ".SDCActivity"))
			{
				using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("_Instance"))
				{
					return activity.Call<bool>("getAdsEnabled");
				}
			}
		}
	}

	public VideoAdProviders VideoAdProvider
	{
		get { return mVideoAdProvider; }
	}

	public ElreviaMatchConfiguration CheatConfig
	{
		get
		{
			if (!PlayerPrefs.HasKey(CHEAT_POWERUPS_KEY))
			{
				return null;
			}
			string powerups = PlayerPrefs.GetString(CHEAT_POWERUPS_KEY);
			// An empty string becomes no power-ups, where Split would give one empty name; the
			// date is now, the score 0 and the rewards empty.
			return new ElreviaMatchConfiguration(DateTime.Now, 0, powerups.Length > 0 ? powerups.Split(',') : new string[0], new Dictionary<string, string>());
		}
	}
	#endregion

	#region Public Methods
	public void Init()
	{
		mConfigurations = Load<ElreviaMatchConfiguration>(CHALLENGES_KEY);
		mScores = Load<ElreviaMatchScore>(SCORES_KEY);

		// ElreviaJsonClient hands this listener only the REQ_CHAL_CFG messages of each response.
		AddEventListener(JSONEventTypes.RESPONSE, OnChallengeConfigurations, ElreviaJSONMessageTypes.REQ_CHAL_CFG);
	}

	public void Save()
	{
		PlayerPrefs.SetString(SCORES_KEY, JsonConvert.SerializeObject(Scores));
	}

	public DateTime ScoreExpirationDate(DateTime scoreDate)
	{
		return scoreDate.AddDays(ScoreSubmissionValidForDays);
	}

	public void CacheCurrentScore()
	{
		List<ElreviaMatchScore> scores = new List<ElreviaMatchScore>(Scores);
		// CurrentScore is cleared afterwards so that a later SubmitScores does not send it twice,
		// once as CurrentScore and once from the cache.
		scores.Add(CurrentScore);
		Scores = scores.ToArray();
		CurrentScore = null;
		Save();
	}

	// Sends the score just played and, withCached, the cached ones that have not expired; the reply
	// comes as the SCORE_SUBMIT response. The sign-in goes with them as a USER_AUTH message.
	public void SubmitScores(bool withCached)
	{
		ElreviaJSONScoreSubmissionMessage message = new ElreviaJSONScoreSubmissionMessage();
		// Neither CurrentScore nor the cached scores are cleared here, and expired scores are
		// skipped but kept.
		if (CurrentScore != null)
		{
			message.ScoreList.Add(CurrentScore);
		}
		if (withCached)
		{
			foreach (ElreviaMatchScore score in Scores)
			{
				if (!score.IsExpired)
				{
					message.ScoreList.Add(score);
				}
			}
		}

		// ElreviaJSONEvent.Deserialize fills these messages from the reply's objects by position,
		// in this order.
		DispatchEvent(new ElreviaJSONEvent(JSONEventTypes.REQUEST, new ElreviaJSONBaseMessage[] { message, new ElreviaJSONUserAuthMessage(DeviceID, Fingerprint) }));
	}

	public void ClearScores()
	{
		Scores = new ElreviaMatchScore[0];
		Save();
	}

	// <cheats><powerups>enabled names</powerups><UNUSED_ALL>label, name, label, name...</UNUSED_ALL></cheats>
	// listing every power-up of the known challenges.
	public XmlElement GetCheatPowerupXml()
	{
		XmlDocument doc = new XmlDocument();
		XmlElement root = doc.CreateElement("cheats");
		XmlElement enabled = doc.CreateElement("powerups");
		XmlElement all = doc.CreateElement("UNUSED_ALL");
		root.AppendChild(enabled);
		root.AppendChild(all);

		// every power-up of the stored challenges, whether or not Init ran (the cheat menu runs as a scene of its own)
		List<string> names = new List<string>();
		// Names repeated across challenges are added once, in first-seen order, each as a label
		// and a powerup element.
		foreach (ElreviaMatchConfiguration configuration in Load<ElreviaMatchConfiguration>(CHALLENGES_KEY))
		{
			foreach (string name in configuration.Powerups)
			{
				if (!names.Contains(name))
				{
					names.Add(name);
					XmlElement label = doc.CreateElement("label");
					label.InnerText = name;
					XmlElement powerup = doc.CreateElement("powerup");
					powerup.InnerText = name;
					all.AppendChild(label);
					all.AppendChild(powerup);
				}
			}
		}
		if (CheatConfig != null)
		{
			enabled.InnerText = string.Join(",", CheatConfig.Powerups);
		}
		return root;
	}

	public void SaveCheatsConfiguration(List<string> enabledPowerups)
	{
		// An empty list stores an empty string, and a name holding a comma would read back as two
		// names.
		PlayerPrefs.SetString(CHEAT_POWERUPS_KEY, string.Join(",", enabledPowerups.ToArray()));
	}
	#endregion

	#region Private Methods
	private void OnChallengeConfigurations(TEvent e)
	{
		foreach (ElreviaJSONBaseMessage message in (e as ElreviaJSONEvent).Messages)
		{
			// Each REQ_CHAL_CFG message replaces the whole set, so when there are several the last
			// one stays.
			if (message is ElreviaJSONReqChalCfg)
			{
				mConfigurations = (message as ElreviaJSONReqChalCfg).Configurations;
				PlayerPrefs.SetString(CHALLENGES_KEY, JsonConvert.SerializeObject(mConfigurations));
				TimeOfLastUpdate = DateTime.Now;
			}
		}
	}

	// Reads back an array saved with JsonConvert, through the messages' own reader.
	private static T[] Load<T>(string key)
	{
		List<T> items = new List<T>();
		// A missing key reads as an empty array; DateParseHandling.None leaves date strings as
		// strings for the messages' reader.
		string json = PlayerPrefs.GetString(key, "[]");
		JsonTextReader reader = new JsonTextReader(new StringReader(json));
		reader.DateParseHandling = DateParseHandling.None;
		while (reader.Read())
		{
			if (reader.TokenType == JsonToken.StartObject)
			{
				items.Add((T)ElreviaJSONBaseMessage.DeserializeObject(reader, json, typeof(T)));
			}
		}
		return items.ToArray();
	}
	#endregion
}

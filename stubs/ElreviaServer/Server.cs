// Stands in for the Elrevia challenge server and asset host: the JSON endpoint the game's ElreviaJsonClient posts to (ASSET_LIST, REQ_CHAL_CFG,
// USER_AUTH, SCORE_SUBMIT, USER_LB), the asset bundle host SDCLauncherState downloads from, and the web join page the Android web view signs in at.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElreviaServer
{
	public class Server : IDisposable
	{
		#region Settings
		private const string Pack = "medium";
		// Days a score may be old (in the player's time zone) and still be accepted.
		private const int ScoreValidDays = 3;
		// Days before and after the requested date sent with REQ_CHAL_CFG.
		private const int ChallengeDaysBefore = 3;
		private const int ChallengeDaysAfter = 7;
		#endregion

		private HttpListener mListener;
		private Thread mThread;
		private JArray mChallenges;
		private readonly object mLock = new object();
		private List<User> mUsers = new List<User>();
		private List<Score> mScores = new List<Score>();

		public string BaseUrl { get; private set; }
		public string AssetsDir { get; private set; }
		public string DataDir { get; private set; }
		private string DataFile { get { return DataDir == null ? null : Path.Combine(DataDir, "elrevia-server.json"); } }

		#region Start / Stop
		public void Start(int port, string assetsDir, string dataDir)
		{
			AssetsDir = Path.GetFullPath(assetsDir ?? DefaultAssetsDir());
			DataDir = dataDir == null ? null : Path.GetFullPath(dataDir);
			mChallenges = LoadChallenges();
			Load();
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
				listener.Prefixes.Add("http://localhost:" + p + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException)
				{
					listener.Close();
					if (port != 0 || attempt > 10) { throw; }
					continue;
				}
				mListener = listener;
				BaseUrl = "http://127.0.0.1:" + p + "/";
				break;
			}
			mThread = new Thread(Serve) { IsBackground = true, Name = "ElreviaServer" };
			mThread.Start();
		}

		private void Stop()
		{
			HttpListener listener = mListener;
			mListener = null;
			if (listener != null)
			{
				try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
			}
			if (mThread != null && mThread != Thread.CurrentThread) { mThread.Join(2000); }
			mThread = null;
		}

		public void Dispose()
		{
			Stop();
		}

		private static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// AssetBundles/medium under the repository root (the folder holding Assembly-CSharp.csproj).
		private static string DefaultAssetsDir()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj")))
					{
						return Path.Combine(d.FullName, "AssetBundles", Pack);
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "AssetBundles", Pack);
		}

		// The built-in daily challenges, or the challenges.json of the data folder when it has one.
		private JArray LoadChallenges()
		{
			string text;
			string own = DataDir == null ? null : Path.Combine(DataDir, "challenges.json");
			if (own != null && File.Exists(own))
			{
				text = File.ReadAllText(own);
			}
			else
			{
				using (Stream s = typeof(Server).Assembly.GetManifestResourceStream("challenges.json"))
				using (StreamReader r = new StreamReader(s))
				{
					text = r.ReadToEnd();
				}
			}
			JArray list = JArray.Parse(text);
			if (list.Count == 0) { throw new InvalidDataException("challenges.json holds no challenge"); }
			return list;
		}
		#endregion

		#region HTTP
		private void Serve()
		{
			while (true)
			{
				HttpListener listener = mListener;
				if (listener == null) { return; }
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(ctx);
				}
				catch (Exception e)
				{
					try { Send(ctx, 500, "text/plain", e.Message); } catch (Exception) { }
				}
			}
		}

		private void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			string body;
			using (StreamReader r = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8))
			{
				body = r.ReadToEnd();
			}
			string path = req.Url.AbsolutePath.TrimEnd('/');
			string host = req.Headers["Host"] ?? req.Url.Authority;
			if (path == "/json" && req.HttpMethod == "POST")
			{
				string reply;
				try
				{
					reply = HandleJson(body, host);
				}
				catch (JsonException e)
				{
					Send(ctx, 400, "text/plain", "Malformed JSON request: " + e.Message);
					return;
				}
				Send(ctx, 200, "application/json", reply);
			}
			else if (path.StartsWith("/AssetBundles/", StringComparison.Ordinal))
			{
				string[] parts = path.Substring("/AssetBundles/".Length).Split('/');
				string file = parts.Length == 2 && parts[0] == Pack ? Uri.UnescapeDataString(parts[1]) : null;
				if (file != null && BundleFiles().Contains(file))
				{
					Send(ctx, 200, "application/octet-stream", File.ReadAllBytes(Path.Combine(AssetsDir, file)));
				}
				else
				{
					Send(ctx, 404, "text/plain", "Not found: " + path);
				}
			}
			else if (path == "/androidsdc/join")
			{
				JObject reply = Join(JoinFields(req, body));
				Send(ctx, reply.Value<string>("success") == "true" ? 200 : 409, "application/json", reply.ToString(Formatting.None));
			}
			else
			{
				Send(ctx, 404, "text/plain", "Not found: " + path);
			}
		}

		private static void Send(HttpListenerContext ctx, int status, string type, string text)
		{
			Send(ctx, status, type + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		private static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		// The join fields from the query string, a form body or a JSON object body.
		private static Dictionary<string, string> JoinFields(HttpListenerRequest req, string body)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string key in req.QueryString.AllKeys)
			{
				if (key != null) { fields[key] = req.QueryString[key]; }
			}
			string trimmed = body.Trim();
			if (trimmed.StartsWith("{"))
			{
				foreach (JProperty p in JObject.Parse(trimmed).Properties())
				{
					fields[p.Name] = p.Value.Type == JTokenType.Null ? null : p.Value.ToString();
				}
			}
			else
			{
				foreach (string pair in trimmed.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split('=', 2);
					fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
				}
			}
			return fields;
		}
		#endregion

		#region Join
		// Registers a new user; the name is optional (a "PlayerN" name is given when missing) and must not be taken.
		private JObject Join(IDictionary<string, string> fields)
		{
			string name = null;
			foreach (string key in new string[] { "user_name", "username", "name" })
			{
				string v;
				if (fields.TryGetValue(key, out v) && !string.IsNullOrWhiteSpace(v)) { name = v.Trim(); break; }
			}
			lock (mLock)
			{
				if (name == null)
				{
					int n = mUsers.Count + 1;
					while (FindUserByName("Player" + n) != null) { n++; }
					name = "Player" + n;
				}
				else if (FindUserByName(name) != null)
				{
					return new JObject { ["success"] = "false", ["fingerprint"] = null, ["error"] = "The user name \"" + name + "\" is already taken." };
				}
				User user = new User { fingerprint = Guid.NewGuid().ToString(), user_name = name, joined = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) };
				mUsers.Add(user);
				Save();
				return new JObject { ["success"] = "true", ["fingerprint"] = user.fingerprint, ["user_name"] = user.user_name, ["error"] = null };
			}
		}

		private User FindUserByName(string name)
		{
			return mUsers.FirstOrDefault(u => string.Equals(u.user_name, name, StringComparison.OrdinalIgnoreCase));
		}

		private User FindUser(string fingerprint)
		{
			return fingerprint == null ? null : mUsers.FirstOrDefault(u => u.fingerprint == fingerprint);
		}
		#endregion

		#region JSON messages
		// One request: an object of "<MSG_TYPE>": {message} entries (an array of such objects is read too); the reply is an array with one object per message, in order.
		private string HandleJson(string body, string host)
		{
			int start = body.IndexOfAny(new char[] { '{', '[' });
			if (start < 0) { throw new JsonReaderException("No JSON object in the request"); }
			List<KeyValuePair<string, JToken>> messages = new List<KeyValuePair<string, JToken>>();
			using (JsonTextReader reader = new JsonTextReader(new StringReader(body.Substring(start))) { DateParseHandling = DateParseHandling.None })
			{
				reader.Read();
				bool array = reader.TokenType == JsonToken.StartArray;
				if (array) { reader.Read(); }
				while (reader.TokenType == JsonToken.StartObject)
				{
					while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
					{
						string key = (string)reader.Value;
						reader.Read();
						messages.Add(new KeyValuePair<string, JToken>(key, JToken.ReadFrom(reader)));
					}
					if (!array || !reader.Read()) { break; }
				}
			}

			Caller caller = new Caller();
			foreach (KeyValuePair<string, JToken> m in messages)
			{
				JObject o = m.Value as JObject;
				if (o != null && MessageType(m.Key, o) == "USER_AUTH")
				{
					caller.Fingerprint = Str(o, "fingerprint") ?? caller.Fingerprint;
					caller.DeviceID = Str(o, "device_id") ?? caller.DeviceID;
				}
			}

			JArray replies = new JArray();
			lock (mLock)
			{
				foreach (KeyValuePair<string, JToken> m in messages)
				{
					JObject o = m.Value as JObject ?? new JObject();
					string type = MessageType(m.Key, o);
					JObject reply;
					switch (type)
					{
						case "ASSET_LIST": reply = AssetList(o, host); break;
						case "REQ_CHAL_CFG": reply = ChallengeConfig(o); break;
						case "USER_AUTH": reply = new JObject { ["success"] = FindUser(Str(o, "fingerprint")) != null ? "true" : "false" }; break;
						case "SCORE_SUBMIT": reply = ScoreSubmit(o, caller); break;
						case "USER_LB": reply = Leaderboard(o, caller); break;
						default: reply = new JObject { ["error"] = "Unknown message type \"" + type + "\"" }; break;
					}
					reply.AddFirst(new JProperty("msg_type", type));
					replies.Add(reply);
				}
			}
			return replies.ToString(Formatting.None);
		}

		private static string MessageType(string key, JObject o)
		{
			return Str(o, "msg_type") ?? key;
		}

		private static string Str(JObject o, string name)
		{
			JToken t = o[name];
			return t == null || t.Type == JTokenType.Null ? null : t.ToString();
		}

		private static int Int(JObject o, string name, int fallback)
		{
			int v;
			return int.TryParse(Str(o, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}

		private JObject AssetList(JObject o, string host)
		{
			bool served = string.Equals(Str(o, "skew"), Pack, StringComparison.OrdinalIgnoreCase);
			List<string> files = served ? BundleFiles() : new List<string>();
			DateTime now = DateTime.UtcNow;
			return new JObject
			{
				["assets"] = new JArray(files.Select(f => "http://" + host + "/AssetBundles/" + Pack + "/" + Uri.EscapeDataString(f))),
				["assetBundleVersion"] = BundleVersion(files),
				["elrevia_time"] = new JObject
				{
					["tz"] = 0,
					["dateTime"] = new JObject { ["date"] = now.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture), ["timezone_type"] = 3, ["timezone"] = "UTC" },
					["offset"] = 0
				}
			};
		}

		// The bundle files served: the plain files of the assets folder, by ordinal name.
		public List<string> BundleFiles()
		{
			if (!Directory.Exists(AssetsDir)) { return new List<string>(); }
			List<string> files = Directory.GetFiles(AssetsDir).Select(Path.GetFileName).Where(f => !f.StartsWith(".")).ToList();
			files.Sort(StringComparer.Ordinal);
			return files;
		}

		// A stable positive hash of the files' names and contents.
		public int BundleVersion(List<string> files)
		{
			using (IncrementalHash hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
			{
				foreach (string f in files)
				{
					hash.AppendData(Encoding.UTF8.GetBytes(f + "\0"));
					byte[] data = File.ReadAllBytes(Path.Combine(AssetsDir, f));
					hash.AppendData(BitConverter.GetBytes((long)data.Length));
					hash.AppendData(data);
				}
				int v = BitConverter.ToInt32(hash.GetHashAndReset(), 0) & 0x7FFFFFFF;
				return v == 0 ? 1 : v;
			}
		}

		private JObject ChallengeConfig(JObject o)
		{
			DateTime date;
			string text = Str(o, "date");
			if (!DateTime.TryParseExact(text, new string[] { "yyyy/MM/dd", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				return new JObject { ["error"] = "Bad date \"" + text + "\", expected yyyy/MM/dd" };
			}
			JArray configs = new JArray();
			for (int d = -ChallengeDaysBefore; d <= ChallengeDaysAfter; d++)
			{
				DateTime day = date.AddDays(d);
				JObject c = Challenge(day);
				configs.Add(new JObject
				{
					["chal_date"] = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
					["chal_score"] = c.Value<int>("score"),
					["powerups"] = c["powerups"] ?? new JArray(),
					["rewards"] = c["rewards"] ?? new JObject()
				});
			}
			return new JObject { ["configurations"] = configs };
		}

		// The challenge of a day: the templates in turn, one a day.
		private JObject Challenge(DateTime day)
		{
			long n = (long)(day.Date - new DateTime(2000, 1, 1)).TotalDays;
			int i = (int)(((n % mChallenges.Count) + mChallenges.Count) % mChallenges.Count);
			return (JObject)mChallenges[i];
		}

		private JObject ScoreSubmit(JObject o, Caller caller)
		{
			string fingerprint = Str(o, "fingerprint") ?? caller.Fingerprint;
			User user = FindUser(fingerprint);
			bool known = string.IsNullOrEmpty(fingerprint) || user != null;
			string key = user != null ? user.fingerprint : !string.IsNullOrEmpty(caller.DeviceID) ? "device:" + caller.DeviceID : "guest";
			string name = user != null ? user.user_name : !string.IsNullOrEmpty(caller.DeviceID) ? caller.DeviceID : "guest";

			JArray results = new JArray();
			JArray scores = o["scores"] as JArray ?? new JArray();
			bool changed = false;
			foreach (JObject s in scores.OfType<JObject>())
			{
				string when = Str(s, "datetime");
				int score = Int(s, "score", 0);
				int tz = Int(s, "tz", 0);
				DateTime played;
				bool dated = DateTime.TryParseExact(when, new string[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out played);
				JObject challenge = dated ? Challenge(played) : null;
				bool beat = challenge != null && score >= challenge.Value<int>("score");
				double age = dated ? (DateTime.UtcNow.AddHours(tz).Date - played.Date).TotalDays : double.MaxValue;
				bool accepted = known && dated && age <= ScoreValidDays && age >= -1;
				if (accepted)
				{
					mScores.Add(new Score
					{
						user = key, user_name = name, datetime = when, score = score, challengeScore = Int(s, "challengeScore", 0), tz = tz, beat_challenge = beat,
						received = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
					});
					changed = true;
				}
				results.Add(new JObject
				{
					["datetime"] = when,
					["score"] = score,
					["challengeScore"] = Int(s, "challengeScore", 0),
					["tz"] = tz,
					["beat_challenge"] = beat ? 1 : 0,
					["rewards"] = beat && accepted ? challenge["rewards"] ?? new JObject() : new JObject(),
					["accepted"] = accepted ? "1" : "0"
				});
			}
			if (changed) { Save(); }
			return new JObject { ["results"] = results };
		}

		// Best score per user, descending; ties go to who reached it first.
		private List<Score> Ranking()
		{
			return mScores.GroupBy(s => s.user)
				.Select(g => g.OrderByDescending(s => s.score).ThenBy(s => s.received, StringComparer.Ordinal).First())
				.OrderByDescending(s => s.score).ThenBy(s => s.received, StringComparer.Ordinal).ThenBy(s => s.user_name, StringComparer.Ordinal)
				.ToList();
		}

		// Pages of rec_count entries; offset counts pages from the caller's own page (the page holding player_rank, or the top one when the caller is unranked).
		private JObject Leaderboard(JObject o, Caller caller)
		{
			int count = Math.Max(1, Int(o, "rec_count", 10));
			int offset = Int(o, "offset", 0);
			List<Score> ranking = Ranking();
			User user = FindUser(caller.Fingerprint);
			string key = user != null ? user.fingerprint : !string.IsNullOrEmpty(caller.DeviceID) ? "device:" + caller.DeviceID : null;
			int playerRank = key == null ? 0 : ranking.FindIndex(s => s.user == key) + 1;
			int page = (playerRank > 0 ? (playerRank - 1) / count : 0) + offset;
			JArray list = new JArray();
			for (int i = page * count; page >= 0 && i < ranking.Count && i < (page + 1) * count; i++)
			{
				list.Add(new JObject
				{
					["user_name"] = ranking[i].user_name,
					["top_score"] = ranking[i].score.ToString(CultureInfo.InvariantCulture),
					["rank"] = (i + 1).ToString(CultureInfo.InvariantCulture)
				});
			}
			return new JObject { ["offset"] = offset, ["listsize"] = ranking.Count, ["lb_list"] = list, ["player_rank"] = playerRank };
		}
		#endregion

		#region Storage
		private class Caller
		{
			public string Fingerprint;
			public string DeviceID;
		}

		private class User
		{
			public string fingerprint;
			public string user_name;
			public string joined;
		}

		private class Score
		{
			public string user;
			public string user_name;
			public string datetime;
			public int score;
			public int challengeScore;
			public int tz;
			public bool beat_challenge;
			public string received;
		}

		private class Store
		{
			public List<User> users = new List<User>();
			public List<Score> scores = new List<Score>();
		}

		private void Load()
		{
			lock (mLock)
			{
				Store store = DataFile != null && File.Exists(DataFile) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(DataFile)) : null;
				mUsers = store != null && store.users != null ? store.users : new List<User>();
				mScores = store != null && store.scores != null ? store.scores : new List<Score>();
			}
		}

		private void Save()
		{
			if (DataFile == null) { return; }
			Directory.CreateDirectory(DataDir);
			string tmp = DataFile + ".tmp";
			File.WriteAllText(tmp, JsonConvert.SerializeObject(new Store { users = mUsers, scores = mScores }, Formatting.Indented));
			File.Move(tmp, DataFile, true);
		}
		#endregion
	}
}

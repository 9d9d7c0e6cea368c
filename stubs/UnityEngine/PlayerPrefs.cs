// Part of the Unity engine stand-in: PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	/// Values are typed (int, float, string) as in Unity; the file is written on every change.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_Values;
		private static string s_LoadedFrom;

		/// <summary>
		/// The file sits under persistentDataPath in this stub, while Unity keeps PlayerPrefs in a
		/// per-platform place (on Android, the app's shared preferences) and writes them to disk on
		/// PlayerPrefs.Save or on quitting rather than after every change.
		/// </summary>
		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); }
		}

		internal static void Unload()
		{
			s_Values = null;
			s_LoadedFrom = null;
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_Values == null || s_LoadedFrom != path)
				{
					s_Values = new Dictionary<string, object>();
					s_LoadedFrom = path;
					if (File.Exists(path))
					{
						foreach (XElement e in XDocument.Load(path).Root.Elements())
						{
							string key = (string)e.Attribute("key");
							string v = e.Value;
							switch (e.Name.LocalName)
							{
								case "int": s_Values[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
								case "float": s_Values[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
								default: s_Values[key] = v; break;
							}
						}
					}
				}
				return s_Values;
			}
		}

		private static void Write()
		{
			XElement root = new XElement("PlayerPrefs");
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				root.Add(new XElement(kind, new XAttribute("key", pair.Key), Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			new XDocument(root).Save(FilePath);
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Write();
			}
		}
	}
}

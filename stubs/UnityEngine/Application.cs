// Stand-in for Unity's player services: Application, Screen, Debug (to the console), PlayerPrefs (a file under
// persistentDataPath), WWW/WWWForm (real http(s) and file fetches) and the script attributes the code uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		// The host sets these.
		public static string version = "1.0";
		public static string productName = Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate;
		static string dataPath;
		// Defaults to a folder under the user's data folder (~/.local/share/<productName>); created on first use.
		public static string persistentDataPath
		{
			get
			{
				string p = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), productName);
				Directory.CreateDirectory(p);
				return p;
			}
			set { dataPath = value; }
		}
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Debug
	{
		// A development build when the environment variable DEVELOPMENT_BUILD is 1; else a release build.
		public static bool isDebugBuild = Environment.GetEnvironmentVariable("DEVELOPMENT_BUILD") == "1";
		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + (message ?? "Null")); }
		public static void LogError(object message) { Console.WriteLine("Error: " + (message ?? "Null")); }
	}

	// Kept as lines "key<TAB>type<TAB>value" in PlayerPrefs.txt under Application.persistentDataPath, written on every
	// change; read again whenever persistentDataPath has changed.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string file;

		static Dictionary<string, object> Prefs
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (prefs != null && f == file) return prefs;
				file = f;
				prefs = new Dictionary<string, object>();
				if (File.Exists(f))
					foreach (string line in File.ReadAllLines(f))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Unescape(p[2]);
						prefs[Unescape(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
							: p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static T Get<T>(string key, T def) => Prefs.TryGetValue(key, out object v) && v is T t ? t : def;
		static void Set(string key, object value) { Prefs[key] = value; Save(); }

		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void Save()
		{
			var b = new StringBuilder();
			foreach (var kv in Prefs)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(Escape(kv.Key)).Append('\t').Append(t).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(file, b.ToString());
		}
	}

	public class WWWForm
	{
		public void AddField(string fieldName, string value) { }
	}

	// Fetches for real, on this machine only: http(s) requests go to WWW.server (the environment variable
	// WWW_SERVER, else http://127.0.0.1:8000) with their path and query kept; file URLs are read as they are.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public static string server = Environment.GetEnvironmentVariable("WWW_SERVER") ?? "http://127.0.0.1:8000";
		volatile bool done;
		byte[] data = new byte[0];
		public string error { get; private set; }
		public byte[] bytes => done ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public override bool keepWaiting => !done;

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					var uri = new Uri(url);
					if (uri.IsFile) data = await File.ReadAllBytesAsync(uri.LocalPath);
					else if (uri.Scheme == "http" || uri.Scheme == "https")
						using (var res = await client.GetAsync(new Uri(new Uri(server), uri.PathAndQuery)))
						{
							data = await res.Content.ReadAsByteArrayAsync();
							if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
						}
					else error = "Unsupported URL";
				}
				catch (Exception e) { error = e.Message; }
				done = true;
			});
		}

		public void Dispose() { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName, int order) { }
	}
}

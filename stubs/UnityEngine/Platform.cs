// Stand-in for the Unity engine, written for this project: the application and its settings,
// PlayerPrefs (kept in a file), WWW (a real GET) and Debug (standard output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer,
		WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer
	}

	public static class Application
	{
		/// <summary>The setting GAME_PLATFORM, a RuntimePlatform name; Android when unset.</summary>
		public static RuntimePlatform platform
		{
			get { return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android; }
		}

		/// <summary>The setting GAME_DATA; data/ under the working directory when unset. Created on use.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static int targetFrameRate = -1;

		/// <summary>Loads the scene at the end of the frame.</summary>
		public static AsyncOperation LoadLevelAsync(int index)
		{
			EngineHost.pendingLoad = index;
			return new AsyncOperation();
		}

		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
		public static int vSyncCount;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	/// <summary>Kept in a file in persistentDataPath, written on every change, so they last from one
	/// run to the next.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			values = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
		}

		static Dictionary<string, string> Values { get { if (values == null) Load(); return values; } }

		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }
		public static void SetString(string key, string value) { Set(key, value); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	/// <summary>A GET of an http(s) or file URL, done when made.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string text { get; private set; } = "";
		public string error { get; private set; }

		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile) text = File.ReadAllText(uri.LocalPath);
				else if (uri.Scheme == "http" || uri.Scheme == "https") text = client.GetStringAsync(uri).GetAwaiter().GetResult();
				else error = "unsupported URL: " + url;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log.WriteLine(message); }
		public static void LogError(object message) { EngineHost.Log.WriteLine("Error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}
}

// Stand-in for the Unity engine: time, input, screen, application settings, coroutine waits and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		internal const float frameStep = 1 / 30f;
		public static float timeScale = 1;
		/// <summary>
		/// deltaTime is a fixed 1/30 second times timeScale here, whereas Unity measures the real
		/// time each frame took.
		/// </summary>
		public static float deltaTime { get { return frameStep * timeScale; } }
		/// <summary>Scaled time since the start; it stands still while timeScale is 0.</summary>
		internal static double time;
	}

	public static class Input
	{
		internal static readonly HashSet<string> keysDown = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool mouseDown;
		public static Vector3 mousePosition;

		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key.ToString().ToLowerInvariant()); }
		/// <summary>
		/// Only button 0 is known here; Unity also reports the right and middle buttons as 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application
	{
		public static string unityVersion = "4.6.9 (engine stand-in)";
		public static string loadedLevelName { get; internal set; }
		internal static string levelToLoad;
		internal static bool quitting;

		public static void LoadLevel(string name) { levelToLoad = name; }
		public static void Quit() { quitting = true; }
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;

		public static int GetQualityLevel() { return level; }
		public static void IncreaseLevel() { level = Math.Min(level + 1, names.Length - 1); }
		public static void DecreaseLevel() { level = Math.Max(level - 1, 0); }
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName = "none (engine stand-in)";
		public static int graphicsMemorySize = 0;
		public static string graphicsDeviceVersion = "none";
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal double resumeAt;
		internal int yieldFrame;
	}

	/// <summary>A real HTTP GET, finished by the time the constructor returns.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public readonly string text = string.Empty;
		public readonly string error;

		public WWW(string url)
		{
			try
			{
				using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
				{
					if (response.IsSuccessStatusCode)
						text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					else
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception exception)
			{
				error = exception.Message;
			}
		}

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}

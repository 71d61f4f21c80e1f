// Stand-ins for the Unity engine's Time, Debug, PlayerPrefs, Application, scenes and Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Time moves a fixed step each frame, so that runs repeat exactly.</summary>
	public static class Time
	{
		public static float timeScale = 1f;

		public static int frameCount { get; private set; }

		public static float time { get; private set; }

		public static float unscaledTime { get; private set; }

		public static float deltaTime { get { return Runtime.FrameTime * timeScale; } }

		public static float realtimeSinceStartup { get { return unscaledTime; } }

		public static float timeSinceLevelLoad { get { return time - levelStart; } }

		internal static float levelStart;

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += Runtime.FrameTime;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = unscaledTime = levelStart = 0f;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }

		public static void LogWarning(object message) { Log("Warning: " + message); }

		public static void LogError(object message) { Log("Error: " + message); }

		public static void LogException(Exception exception)
		{
			Runtime.Errors.Add(exception);
			Log("Exception: " + exception);
		}
	}

	/// <summary>Kept in a file in the working folder, as the engine keeps them between runs.</summary>
	public static class PlayerPrefs
	{
		public static string FilePath = "PlayerPrefs.json";
		static Dictionary<string, JsonElement> values;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				return values;
			}
		}

		/// <summary>Forgets what was read, so that the file is read again.</summary>
		public static void Reload() { values = null; }

		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue; }

		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }

		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}

	public static class Application
	{
		/// <summary>The address of the page that hosts the game; from the player's settings.</summary>
		public static string absoluteURL = "";

		public static bool isPlaying { get { return true; } }

		/// <summary>The console player is a desktop player.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

		public static void Quit() { SceneList.quitRequested = true; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor }

	public enum SystemLanguage { Chinese, English, Japanese, Korean, ChineseSimplified, ChineseTraditional }

	/// <summary>
	/// The player's scenes: each names the root components that it holds, as "Type", or as
	/// "Type -field ..." where the scene leaves those references of the root unassigned.
	/// </summary>
	public static class SceneList
	{
		public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>();
		internal static string active = "", pending;
		public static bool quitRequested;

		public static string ActiveScene { get { return active; } }

		internal static void Reset()
		{
			active = "";
			pending = null;
			quitRequested = false;
		}

		internal static void LoadPending()
		{
			if (pending == null)
				return;
			string name = pending;
			pending = null;
			foreach (GameObject go in Runtime.Objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad)
					Runtime.DestroyNow(go);
			active = name;
			Time.levelStart = Time.time;
			Debug.Log("Scene " + name);
			if (!Scenes.TryGetValue(name, out string[] roots))
			{
				Debug.LogError("Scene '" + name + "' is not in the player's settings");
				return;
			}
			foreach (string root in roots)
			{
				string[] words = root.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Prefabs.CreateSceneRoot(Runtime.FindType(words[0]), words.Skip(1).Select(w => w.TrimStart('-')));
			}
		}
	}

	/// <summary>Unity's JSON for serializable classes: public fields, enums as numbers (or names).</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}

	/// <summary>What a widget shows, for the console player's screen.</summary>
	public interface IScreenText
	{
		string ScreenText { get; }
	}

	/// <summary>A touch on one object for the next frame, as the console player's `tap` gives it.</summary>
	public static class Input
	{
		public static GameObject tapped { get; private set; }
		static bool tapFrame;

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		/// <summary>The console player's touches are mouse clicks.</summary>
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index) { return new Touch { position = mousePosition }; }

		public static void Tap(GameObject target)
		{
			tapped = target;
			tapFrame = true;
		}

		public static bool GetMouseButtonDown(int button) { return tapFrame && button == 0; }

		internal static void EndFrame()
		{
			tapped = null;
			tapFrame = false;
		}
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { UnityEngine.SceneList.pending = sceneName; }

		public static Scene GetActiveScene() { return new Scene { name = UnityEngine.SceneList.active }; }
	}
}

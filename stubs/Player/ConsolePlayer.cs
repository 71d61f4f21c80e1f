// Console program standing in for the Unity engine's player: it runs the scenes of its settings
// and the frame loop, takes commands for input and prints a text "screen".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace Player
{
	public class Settings
	{
		public string firstScene { get; set; }

		public Dictionary<string, string[]> scenes { get; set; }

		public SignIn signIn { get; set; } = new SignIn();

		/// <summary>What the sign-in SDK stand-ins answer with.</summary>
		public class SignIn
		{
			public quicksdk.UserInfo quickSdkUser { get; set; }

			public int quickSdkChannel { get; set; }

			public string qqProfile { get; set; }

			public string hostUrl { get; set; } = "";

			public string platformUserId { get; set; }
		}

		public static Settings Load(string path = null)
		{
			path = path ?? System.IO.Path.Combine(AppContext.BaseDirectory, "player.json");
			return JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
		}
	}

	public class ConsolePlayer
	{
		public readonly Settings settings;
		int waitFrames;

		public bool Quit { get; private set; }

		public ConsolePlayer(Settings settings = null)
		{
			this.settings = settings ?? Settings.Load();
			typeof(DiceClient.ePublisher).Assembly.GetTypes();
		}

		/// <summary>Clears the engine and opens the first scene, whose objects have started then.</summary>
		public void Start()
		{
			Runtime.Reset();
			SceneList.Scenes.Clear();
			foreach (var scene in settings.scenes)
				SceneList.Scenes[scene.Key] = scene.Value;
			quicksdk.QuickSDK.LoginUser = settings.signIn.quickSdkUser;
			quicksdk.QuickSDK.ChannelType = settings.signIn.quickSdkChannel;
			QQGameOpenAPI.Profile = settings.signIn.qqProfile;
			Application.absoluteURL = settings.signIn.hostUrl;
			Social.PlatformUserId = settings.signIn.platformUserId;
			UnityEngine.SceneManagement.SceneManager.LoadScene(settings.firstScene);
			Runtime.RunFrame();
			Runtime.RunFrame();
		}

		/// <summary>Runs one frame, first carrying out the next command if none is waiting.</summary>
		public bool Frame(Func<string> nextCommand)
		{
			if (waitFrames > 0)
				waitFrames--;
			else
			{
				string command = nextCommand();
				// When the commands run out, Frame returns false and the loop ends, unlike the
				// engine's player, whose frames keep running until it quits.
				if (command == null)
					return false;
				Execute(command);
			}
			Runtime.RunFrame();
			return !Quit && !SceneList.quitRequested;
		}

		/// <summary>Carries out the commands, one a frame, and the waits between them.</summary>
		public void Run(IEnumerable<string> commands)
		{
			var queue = new Queue<string>(commands);
			while (Frame(() => queue.Count > 0 ? queue.Dequeue() : null))
			{
			}
		}

		public void Execute(string line)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			string rest = words.Length > 1 ? words[1] : "";
			try
			{
				switch (words[0])
				{
				case "screen":
					Screen();
					break;
				case "click":
					Click(rest);
					break;
				case "type":
					Type(rest);
					break;
				case "tap":
					GameObject target = GameObject.Find(rest);
					if (target == null)
						throw new ArgumentException("no active object " + rest);
					Input.Tap(target);
					break;
				case "wait":
					// Time passes only as counted frames here: the seconds are divided by the
					// frame time and rounded, so a wait of less than half a frame gives zero
					// frames and the next command runs on the next frame.
					waitFrames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Runtime.FrameTime);
					break;
				case "quit":
					Quit = true;
					break;
				default:
					throw new ArgumentException("unknown command");
				}
			}
			catch (Exception e)
			{
				Console.Out.WriteLine("? " + line + ": " + (e is TargetInvocationException t ? t.InnerException : e).Message);
			}
		}

		/// <summary>The active objects that carry components, one a line, with what their widgets show, and the open dialogs.</summary>
		public void Screen()
		{
			Console.Out.WriteLine("== screen: scene " + SceneList.ActiveScene + " ==");
			foreach (GameObject go in Runtime.SceneObjects.Where(go => go.transform.parent == null).ToList())
				Print(go.transform);
			Component uiMgr = Runtime.SceneObjects.SelectMany(go => go.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == "UIMgr");
			var dialogs = uiMgr?.GetType().GetField("dialogs", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(uiMgr) as IEnumerable;
			if (dialogs != null)
				Console.Out.WriteLine("dialogs: " + string.Join(" > ", dialogs.Cast<Component>().Select(d => d.GetType().Name)));
		}

		static void Print(Transform t)
		{
			if (!t.gameObject.activeSelf)
				return;
			var parts = t.gameObject.GetComponents<Component>().Where(c => !(c is Transform))
				.Select(c => c is IScreenText shown ? shown.ScreenText : c is Behaviour b && !b.enabled ? c.GetType().Name + "(disabled)" : c.GetType().Name).ToList();
			if (parts.Count > 0)
				Console.Out.WriteLine(t.Path() + " [" + string.Join(", ", parts) + "]");
			foreach (Transform child in t)
				Print(child);
		}

		/// <summary>The active component that `Type` or `Type#n` names.</summary>
		static Component Find(string name)
		{
			string[] parts = name.Split('#');
			int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
			Component found = Runtime.SceneObjects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.GetComponents<Component>()).Where(c => c.GetType().Name == parts[0]).Skip(n - 1).FirstOrDefault();
			return found ?? throw new ArgumentException("no active " + name);
		}

		static void Click(string rest)
		{
			string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int dot = words[0].LastIndexOf('.');
			Component target = Find(words[0].Substring(0, dot));
			string[] args = words.Skip(1).ToArray();
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == words[0].Substring(dot + 1) && m.GetParameters().Length == args.Length)
				?? throw new ArgumentException("no handler " + words[0] + " with " + args.Length + " arguments");
			object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
			if (method.Invoke(target, values) is IEnumerator routine && target is MonoBehaviour behaviour)
				behaviour.StartCoroutine(routine);
		}

		static object Convert(string text, System.Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, text);
			if (type == typeof(string))
				return text;
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		static void Type(string rest)
		{
			string[] words = rest.Split(' ', 2);
			int dot = words[0].LastIndexOf('.');
			Component target = Find(words[0].Substring(0, dot));
			string text = words.Length > 1 ? words[1] : "";
			FieldInfo field = target.GetType().GetField(words[0].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?? throw new ArgumentException("no field " + words[0]);
			object input = field.GetValue(target);
			PropertyInfo value = input?.GetType().GetProperty("value");
			if (value != null)
				value.SetValue(input, Convert(text, value.PropertyType));
			else
				field.SetValue(target, Convert(text, field.FieldType));
		}
	}
}

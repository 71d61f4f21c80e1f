// Stand-in for the Unity engine's player loop: the scene's objects, messages by name, the frame
// (Start, Update, tweens, coroutines, Invoke, LateUpdate, end of frame, destruction, scene changes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		public const float FrameTime = 1f / 30f;

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly HashSet<GameObject> assets = new HashSet<GameObject>();
		static readonly List<Action> nextFrame = new List<Action>();
		internal static int assetDepth, suspendDepth;

		/// <summary>Exceptions that messages and coroutines threw; the engine logs them and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Every live object of the scene, roots first.</summary>
		public static IEnumerable<GameObject> SceneObjects { get { return Objects.Where(go => !go.destroyed); } }

		/// <summary>Destroys everything and starts the clock again.</summary>
		public static void Reset()
		{
			while (Objects.Count > 0)
				foreach (GameObject go in Objects.ToArray().Reverse())
					if (go.transform.parent == null)
						DestroyNow(go);
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			nextFrame.Clear();
			DG.Tweening.DOTween.Clear();
			Resources.Clear();
			awoken.Clear();
			started.Clear();
			Errors.Clear();
			Time.Reset();
			SceneList.Reset();
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void RunFrame()
		{
			// A scene asked for in the last frame loads as this one begins, so that its objects
			// have started before a screen shows them, as in the engine.
			SceneList.LoadPending();
			Time.Advance();
			foreach (Action action in nextFrame.ToArray())
			{
				nextFrame.Remove(action);
				action();
			}
			foreach (MonoBehaviour b in Behaviours())
				if (!started.Contains(b) && b.isActiveAndEnabled)
				{
					started.Add(b);
					if (CallMessage(b, "Start", null) is IEnumerator routine)
						StartCoroutine(b, routine, null);
				}
			foreach (Invocation inv in invokes.ToArray())
				if (Time.time >= inv.at && !inv.owner.destroyed)
				{
					if (inv.repeat < 0)
						invokes.Remove(inv);
					else
						inv.at += inv.repeat;
					CallMessage(inv.owner, inv.method, null);
				}
			foreach (MonoBehaviour b in Behaviours())
				if (started.Contains(b) && b.isActiveAndEnabled)
					CallMessage(b, "Update", null);
			DG.Tweening.DOTween.Update();
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.endOfFrame && c.lastStep != Time.frameCount && c.Ready())
					Step(c);
			foreach (MonoBehaviour b in Behaviours())
				if (started.Contains(b) && b.isActiveAndEnabled)
					CallMessage(b, "LateUpdate", null);
			foreach (Coroutine c in coroutines.ToArray())
				if (c.endOfFrame)
				{
					c.endOfFrame = false;
					Step(c);
				}
			foreach (var d in destroys.ToArray())
				if (d.at <= Time.time)
				{
					destroys.Remove(d);
					DestroyNow(d.obj);
				}
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Objects.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().Where(b => !b.destroyed);
		}

		/// <summary>Runs an outside answer (an SDK's callback) at the start of the next frame.</summary>
		internal static void NextFrame(Action action) { nextFrame.Add(action); }

		/// <summary>Sends a message by name to every active component that has such a method.</summary>
		internal static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour b in Behaviours().ToArray())
				if (b.isActiveAndEnabled && b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
					CallMessage(b, name, arg);
		}

		internal static void Register(GameObject go)
		{
			if (assetDepth > 0)
				assets.Add(go);
			else
				Objects.Add(go);
		}

		internal static bool IsAsset(GameObject go) { return assets.Contains(go); }

		internal static void ComponentAdded(Component c)
		{
			if (suspendDepth == 0 && !IsAsset(c.gameObject) && c.gameObject.activeInHierarchy)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed)
				return;
			if (awoken.Add(c) && c is MonoBehaviour)
				CallMessage(c, "Awake", null);
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
				CallMessage(b, "OnEnable", null);
		}

		/// <summary>Wakes every component below an object that has just become active.</summary>
		internal static void Awaken(GameObject go)
		{
			if (IsAsset(go) || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				Wake(c);
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf)
					Awaken(child.gameObject);
		}

		internal static void HierarchyActivityChanged(GameObject go, bool active)
		{
			if (IsAsset(go) || suspendDepth > 0)
				return;
			if (active)
			{
				Awaken(go);
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour b && b.enabled && awoken.Contains(c))
					CallMessage(b, "OnDisable", null);
				if (c is MonoBehaviour m)
					StopCoroutines(m, r => true);
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf)
					HierarchyActivityChanged(child.gameObject, false);
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (IsAsset(b.gameObject) || suspendDepth > 0)
				return;
			if (enabled)
				Wake(b);
			else if (awoken.Contains(b))
				CallMessage(b, "OnDisable", null);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add((obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			// A Transform passed here destroys its whole object. Unity refuses to destroy a
			// Transform and logs an error.
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform)
					DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c, active);
				go.transform.DetachFromParent();
				Objects.Remove(go);
				assets.Remove(go);
			}
			else if (obj is Transform)
				DestroyNow(((Component)obj).gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour m)
			{
				if (active && m.enabled && awoken.Contains(c))
					CallMessage(c, "OnDisable", null);
				if (awoken.Contains(c))
					CallMessage(c, "OnDestroy", null);
				StopCoroutines(m, r => true);
				CancelInvokes(m, null);
			}
			awoken.Remove(c);
			started.Remove(c);
			c.destroyed = true;
		}

		/// <summary>Calls a method by name, private ones too, as the engine's messages do.</summary>
		public static object CallMessage(object target, string name, object arg)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
				methods[(type, name)] = found = list.ToArray();
			}
			MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1)) ?? found.FirstOrDefault();
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastStep = Time.frameCount;
			while (!c.done)
			{
				if (c.stack.Count == 0 || c.owner.destroyed)
				{
					c.done = true;
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				switch (top.Current)
				{
				case WaitForSeconds w:
					c.resumeAt = Time.time + w.seconds;
					return;
				case WaitForEndOfFrame _:
					c.endOfFrame = true;
					return;
				case Coroutine other:
					if (!other.done)
					{
						c.waitFor = other;
						return;
					}
					continue;
				case IEnumerator nested:
					c.stack.Push(nested);
					continue;
				default:
					return;
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && which(c))
					c.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		/// <summary>Finds a class by its simple name in the loaded assemblies, the program's first.</summary>
		public static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Runtime).Assembly)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
				.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal float resumeAt = -1f;
		internal Coroutine waitFor;
		internal int lastStep;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal bool Ready()
		{
			if (waitFor != null)
			{
				if (!waitFor.done)
					return false;
				waitFor = null;
				return true;
			}
			if (resumeAt >= 0f)
			{
				if (Time.time < resumeAt)
					return false;
				resumeAt = -1f;
			}
			return true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}

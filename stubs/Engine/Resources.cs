// Stand-in for the Unity engine's Resources, TextAsset and prefab instantiation. Prefabs are
// blank placeholders: an object carrying the component named after the file, its serialized
// fields filled with blank objects as the engine never leaves them null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { }

		public TextAsset(string text) { bytes = Encoding.UTF8.GetBytes(text); }

		public byte[] bytes { get; internal set; }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		/// <summary>The folder that the program's Resources are copied to.</summary>
		public static string Folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			// The extension is stripped and used only to choose the placeholder rule. Unity's Load
			// finds nothing when the path carries an extension.
			string extension = System.IO.Path.GetExtension(path);
			path = System.IO.Path.ChangeExtension(path, null);
			if (!loaded.TryGetValue((path, type), out Object asset) || asset is null || asset.destroyed)
				loaded[(path, type)] = asset = Find(path, type, extension == "" || extension == ".prefab");
			return asset;
		}

		/// <param name="prefab">Whether a missing file gives a placeholder prefab.</param>
		static Object Find(string path, Type type, bool prefab)
		{
			string dir = System.IO.Path.Combine(Folder, System.IO.Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir)
				? Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*").FirstOrDefault()
				: null;
			// Any file found that is not a prefab comes back as a TextAsset whenever Object or
			// TextAsset is asked for. Unity would load images and other kinds of file as their own
			// asset types.
			if (file != null && (type == typeof(TextAsset) || !file.EndsWith(".prefab")) && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset { name = System.IO.Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
			// When no file exists, a path with no extension or with .prefab still yields a
			// placeholder. Unity's Load gives null for a missing asset.
			if (type == typeof(TextAsset) || (file == null && !prefab))
				return null;
			string name = System.IO.Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				string[] recipe = file != null && file.EndsWith(".prefab") ? File.ReadAllLines(file) : new string[0];
				GameObject go = Prefabs.Placeholder(name, type, recipe);
				return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
			}
			var blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}

		internal static void Clear() { loaded.Clear(); }
	}

	internal static class Prefabs
	{
		const int Depth = 3;
		const int ListLength = 4;

		/// <summary>
		/// A prefab asset: outside the scene, and not woken. A prefab file under Resources, where
		/// there is one, names the components of the prefab and of its children, a line each:
		/// "path: Component Component" ("." for the root, a leading "-" for an inactive object);
		/// else the root carries the component named after the file.
		/// </summary>
		internal static GameObject Placeholder(string name, Type wanted, string[] recipe)
		{
			Runtime.assetDepth++;
			try
			{
				var go = new GameObject(name);
				var added = new List<Component>();
				foreach (string line in recipe.Where(l => l.Contains(':')))
				{
					string[] parts = line.Split(':');
					Transform t = go.transform;
					foreach (string child in parts[0].Trim().TrimStart('-').Split('/').Where(c => c != "." && c.Length > 0))
					{
						Transform next = t.Find(child) ?? new GameObject(child).transform;
						next.SetParent(t, false);
						t = next;
					}
					t.gameObject.SetActive(!parts[0].Trim().StartsWith("-"));
					foreach (string component in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
						added.Add(t.gameObject.AddComponent(Runtime.FindType(component)));
				}
				foreach (Component c in added)
					Fill(c, Depth);
				Type type = recipe.Length == 0 ? Runtime.FindType(name) : null;
				if (type != null && !type.IsAbstract)
					Fill(go.AddComponent(type), Depth);
				if (typeof(Component).IsAssignableFrom(wanted) && go.GetComponent(wanted) == null && !wanted.IsAbstract)
					Fill(go.AddComponent(wanted), Depth);
				return go;
			}
			finally
			{
				Runtime.assetDepth--;
			}
		}

		internal static void CreateSceneRoot(Type type, IEnumerable<string> unassigned)
		{
			Runtime.suspendDepth++;
			var go = new GameObject(type.Name);
			Fill(go.AddComponent(type), Depth, null, unassigned.ToList());
			Runtime.suspendDepth--;
			Runtime.Awaken(go);
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized)
						yield return f;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Namespace?.StartsWith("System") != true && !typeof(Object).IsAssignableFrom(t);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		/// <summary>Gives every serialized field a value, as a prefab's saved data would.</summary>
		static void Fill(object target, int depth, Transform owner = null, List<string> unassigned = null)
		{
			owner = owner ?? (target as Component)?.transform;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (unassigned?.Contains(f.Name) == true)
					continue;
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				if (ft.IsArray || IsList(ft))
				{
					Type element = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
					var list = (IList)value;
					if (list == null || list.Count == 0)
					{
						// Unity leaves an empty serialized array or list empty. Here it gets at
						// least four slots, or more when the owner has children named after the
						// field: with children items0 to items5, an items array gets six.
						int length = Math.Max(ListLength, Enumerable.Range(0, 100).TakeWhile(i => owner?.Find(f.Name + i) != null).Count());
						list = ft.IsArray ? Array.CreateInstance(element, length) : (IList)Activator.CreateInstance(ft);
						if (!ft.IsArray)
							for (int i = 0; i < length; i++)
								list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
						f.SetValue(target, list);
					}
					for (int i = 0; i < list.Count; i++)
						if (list[i] == null)
							list[i] = Blank(element, f.Name + i, owner, depth);
				}
				else if (value == null || (value is Object o && !o))
					f.SetValue(target, Blank(ft, f.Name, owner, depth));
			}
		}

		static object Blank(Type type, string name, Transform owner, int depth)
		{
			if (type == typeof(string))
				return "";
			if (IsSerializableClass(type) && type.GetConstructor(Type.EmptyTypes) != null && depth > 0)
			{
				object plain = Activator.CreateInstance(type);
				Fill(plain, depth - 1, owner);
				return plain;
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || depth <= 0 || owner == null)
				return null;
			// In Unity, an unassigned object reference stays null. Here it is filled with a
			// descendant of that name, or with a new child named after the field that carries the
			// component, filled one level shallower.
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Transform named = owner.Find(name) ?? owner.SelfAndDescendants().FirstOrDefault(t => t.name == name);
				if (named != null && (type == typeof(GameObject) || named.GetComponent(type) != null))
					return type == typeof(GameObject) ? named.gameObject : named.GetComponent(type);
				var go = new GameObject(name);
				go.transform.SetParent(owner, false);
				if (type == typeof(GameObject))
					return go;
				if (type == typeof(Transform))
					return go.transform;
				Component c = go.AddComponent(type);
				Fill(c, depth - 1);
				return c;
			}
			var blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}

		/// <summary>Copies an object and all below it, pointing references inside the copy at the copy.</summary>
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.destroyed = false;
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			Runtime.suspendDepth++;
			GameObject root = CopyTree(source, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, map);
			root.name = source.name + "(Clone)";
			root.transform.SetParent(parent, false);
			Runtime.suspendDepth--;
			Runtime.Awaken(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component copy = go.AddComponent(c.GetType());
					if (c is Behaviour b)
						((Behaviour)copy).enabled = b.enabled;
					map[c] = copy;
				}
			foreach (Transform child in source.transform)
				CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
			go.SetActive(source.activeSelf);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
			case Object o:
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			case Array a:
				var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					array.SetValue(CopyValue(a.GetValue(i), map), i);
				return array;
			case IList l when IsList(l.GetType()):
				var list = (IList)Activator.CreateInstance(l.GetType());
				foreach (object item in l)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (value != null && IsSerializableClass(value.GetType()) && value.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}

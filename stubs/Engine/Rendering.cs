// Stand-ins for the Unity engine's cameras, renderers, materials and screen and render settings:
// nothing is drawn; they keep the state the code reads back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }

		public static int height { get { return 720; } }
	}

	public static class QualitySettings
	{
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	/// <summary>Screen, viewport and world points are the same points here.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;

		public static Camera main
		{
			get
			{
				Camera[] all = FindObjectsOfType<Camera>();
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}

		public Ray ScreenPointToRay(Vector3 pos) { return new Ray(pos, Vector3.forward); }

		public Vector3 WorldToScreenPoint(Vector3 pos) { return pos; }

		public Vector3 ScreenToWorldPoint(Vector3 pos) { return pos; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };

		Material() { }

		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public bool HasProperty(string name) { return colors.ContainsKey(name); }

		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.black; }

		public void SetColor(string name, Color color) { colors[name] = color; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		[SerializeField] bool m_Enabled = true;
		[SerializeField] int m_SortingOrder;
		bool ownMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		/// <summary>As in the engine, each renderer gets its own copy of its material when first asked.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					m_Material = new Material(m_Material);
					ownMaterial = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				ownMaterial = true;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer { }
}

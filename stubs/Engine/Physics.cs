// Stand-ins for the Unity engine's physics: a ray hits the object that the console player tapped,
// if it has a collider.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 min { get { return center - size / 2f; } }

		public Vector3 max { get { return center + size / 2f; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		internal Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	/// <summary>A unit box around its object.</summary>
	public class BoxCollider : Collider
	{
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { collider = Input.tapped == null ? null : Input.tapped.GetComponent<Collider>() };
			return hitInfo.collider != null && hitInfo.collider.enabled;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string>();

		/// <summary>Each name gets the next free user layer (from 8 on).</summary>
		public static int NameToLayer(string layerName)
		{
			if (!names.Contains(layerName))
				names.Add(layerName);
			return 8 + names.IndexOf(layerName);
		}
	}
}

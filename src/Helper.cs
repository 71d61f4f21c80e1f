using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace DiceClient
{
	public static class Helper
	{
		/// <summary>
		/// Seconds since 1970-01-01 UTC, the servers' clock.
		/// </summary>
		public static int GetSecondTime(DateTime time)
		{
			return (int)new DateTimeOffset(time).ToUnixTimeSeconds();
		}

		/// <summary>
		/// The bytes of a Pack=1 message struct, as they go on the wire.
		/// </summary>
		public static byte[] StructureToPtr(object obj)
		{
			byte[] data = new byte[Marshal.SizeOf(obj)];
			IntPtr ptr = Marshal.AllocHGlobal(data.Length);
			try
			{
				Marshal.StructureToPtr(obj, ptr, false);
				Marshal.Copy(ptr, data, 0, data.Length);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
			return data;
		}

		/// <summary>
		/// A message struct from its bytes; a shorter body reads as zeros past its end.
		/// </summary>
		public static T PtrToStructure<T>(byte[] data)
		{
			int size = Marshal.SizeOf(typeof(T));
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				byte[] buffer = new byte[size];
				Array.Copy(data, buffer, Math.Min(size, data.Length));
				Marshal.Copy(buffer, 0, ptr, size);
				return Marshal.PtrToStructure<T>(ptr);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
		}

		public static ushort ReadUShort(BinaryReader br)
		{
			return br.ReadUInt16();
		}

		public static DateTime GetDateTime(int seconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
		}

		/// <summary>
		/// The text in NGUI's bold markup.
		/// </summary>
		public static string Bold(string s)
		{
			return "[b]" + s + "[/b]";
		}

		public static void ToBold(this UILabel label)
		{
			label.text = Bold(label.text);
		}

		public static Color GetColor(int r, int g, int b, int a)
		{
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		public static void SetLayer(GameObject go, int layer, bool recursive)
		{
			go.layer = layer;
			if (recursive)
				foreach (Transform child in go.transform)
					SetLayer(child.gameObject, layer, true);
		}

		public static void ChangeLayers(GameObject go, int layer)
		{
			SetLayer(go, layer, true);
		}

		/// <summary>
		/// Moves a widget into another panel, where it keeps its place on the screen.
		/// </summary>
		public static void ChangePanel(UIPanel panel, GameObject go)
		{
			ChangePanel(panel, panel.transform, go);
		}

		public static void ChangePanel(UIPanel panel, Transform parent, GameObject go)
		{
			go.transform.SetParent(parent, true);
			SetLayer(go, panel.gameObject.layer, true);
		}

		public static void InitialTransform(GameObject go)
		{
			InitialTransform(go, Vector3.zero, Quaternion.identity, Vector3.one);
		}

		public static void InitialTransform(GameObject go, Vector3 pos, Quaternion rot, Vector3 scale)
		{
			go.transform.localPosition = pos;
			go.transform.localRotation = rot;
			go.transform.localScale = scale;
		}

		/// <summary>
		/// Where a point of the 3D world shows on the interface.
		/// </summary>
		public static Vector3 Get2DPosFrom3DPos(Camera cam, Vector3 pos)
		{
			Vector3 ui = MonoSingleton<UIMgr>.Instance.UICamera.ScreenToWorldPoint(cam.WorldToScreenPoint(pos));
			ui.z = 0f;
			return ui;
		}

		public static Vector3 GetUIPosFrom3DPos(Vector3 pos)
		{
			return Get2DPosFrom3DPos(Camera.main, pos);
		}

		/// <summary>
		/// The point of the 3D world behind a place on the interface.
		/// </summary>
		public static Vector3 Get3DPosFromNGUIObj(Camera cam, Vector3 pos)
		{
			return cam.ScreenToWorldPoint(MonoSingleton<UIMgr>.Instance.UICamera.WorldToScreenPoint(pos));
		}

		public static Vector3 Get3DPosFromNGUIObj(Camera cam, GameObject go)
		{
			return Get3DPosFromNGUIObj(cam, go.transform.position);
		}

		public static Vector3 Get3DPosFromNGUIObj(GameObject go)
		{
			return Get3DPosFromNGUIObj(Camera.main, go);
		}

		/// <summary>
		/// Stops an animation where it began.
		/// </summary>
		public static void StopInit(Animation anim)
		{
			anim.Stop();
		}

		public static void DeleteExt(ref string path)
		{
			path = Path.ChangeExtension(path, null);
		}

		/// <summary>
		/// Whether a card, or a box in a slot, is marked new; the marks are kept in PlayerPrefs.
		/// </summary>
		public static bool IsNewCard(GoodsType type, int id, int slot = -1)
		{
			return PlayerPrefs.GetInt(NewCardKey(type, id, slot), 0) != 0;
		}

		public static void SetNewCard(GoodsType type, int id, sbyte slot)
		{
			PlayerPrefs.SetInt(NewCardKey(type, id, slot), 1);
			PlayerPrefs.Save();
		}

		private static string NewCardKey(GoodsType type, int id, int slot)
		{
			return string.Format("NewCard_{0}_{1}_{2}", type, id, slot);
		}

		public static bool IsBlueVipValide(sBlueVipInfo info)
		{
			return info.isBlueVip || info.isBlueSuperVip;
		}

		/// <summary>
		/// The badge of the blue VIP's level, or none.
		/// </summary>
		public static string GetBlueVipSprite(sBlueVipInfo info)
		{
			if (!IsBlueVipValide(info))
				return string.Empty;
			return string.Format(info.isBlueSuperVip ? "bluevip_super_{0}" : "bluevip_{0}", info.blueVipLevel);
		}
	}
}

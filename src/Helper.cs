using System;
using System.IO;
using System.Runtime.InteropServices;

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
	}
}

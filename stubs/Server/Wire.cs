// Stand-in for the game's login, world and battle servers: the wire format, the same as the
// client's ([u16 size with the 4-byte header][u16 eNetMessageID][body], little-endian, Pack=1
// bodies).
using System;
using System.Runtime.InteropServices;

namespace Server
{
	public static class Wire
	{
		public const int HeaderSize = 4;

		/// <summary>
		/// A body as struct T; a short body is padded with zeros, a long one cut.
		/// </summary>
		public static T Read<T>(byte[] body) where T : struct
		{
			int size = Marshal.SizeOf<T>();
			byte[] buffer = new byte[size];
			Array.Copy(body, buffer, Math.Min(size, body.Length));
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				Marshal.Copy(buffer, 0, ptr, size);
				return Marshal.PtrToStructure<T>(ptr);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
		}

		/// <summary>
		/// The bytes of a struct (or a formatted class); its strings and arrays must not be null.
		/// </summary>
		public static byte[] Write<T>(T value)
		{
			int size = Marshal.SizeOf<T>();
			byte[] buffer = new byte[size];
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				Marshal.StructureToPtr(value, ptr, false);
				Marshal.Copy(ptr, buffer, 0, size);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
			return buffer;
		}

		/// <summary>
		/// A whole packet: header and body.
		/// </summary>
		public static byte[] Packet(ushort id, byte[] body)
		{
			int size = HeaderSize + body.Length;
			if (size > ushort.MaxValue)
			{
				throw new ArgumentException("packet too long: " + size);
			}
			byte[] packet = new byte[size];
			packet[0] = (byte)size;
			packet[1] = (byte)(size >> 8);
			packet[2] = (byte)id;
			packet[3] = (byte)(id >> 8);
			Array.Copy(body, 0, packet, HeaderSize, body.Length);
			return packet;
		}

		/// <summary>
		/// The body of an answer that is only an error code.
		/// </summary>
		public static byte[] ErrorBody(ushort code)
		{
			return new byte[] { (byte)code, (byte)(code >> 8) };
		}
	}
}

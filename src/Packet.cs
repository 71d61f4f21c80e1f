using System.IO;

namespace DiceClient
{
	/// <summary>
	/// An outgoing message: [u16 size including the header][u16 id][body], little-endian. The size
	/// is written by UpdateHeader once the body is complete.
	/// </summary>
	public class Packet
	{
		private readonly MemoryStream stream = new MemoryStream();

		private readonly BinaryWriter writer;

		public Packet()
		{
			writer = new BinaryWriter(stream);
			writer.Write((ushort)0);
		}

		public byte[] Data
		{
			get { return stream.ToArray(); }
		}

		public void Push(ushort v)
		{
			writer.Write(v);
		}

		public void Push(int v)
		{
			writer.Write(v);
		}

		public void Push(byte[] data, int size)
		{
			writer.Write(data, 0, size);
		}

		public void UpdateHeader()
		{
			long end = stream.Position;
			stream.Position = 0;
			writer.Write((ushort)stream.Length);
			stream.Position = end;
		}
	}
}

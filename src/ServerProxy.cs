using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// One TCP connection to a server. A reader thread cuts the stream into packets by their size
	/// header; the frame loop hands them on: relay packets at once, the others in order, each
	/// kept and offered again next frame while OnRecieve returns false.
	/// </summary>
	public class ServerProxy
	{
		protected bool lockRecieve;

		private TcpClient client;

		private NetworkStream stream;

		private readonly Queue<byte[]> recieved = new Queue<byte[]>();

		private readonly Queue<byte[]> relayed = new Queue<byte[]>();

		private volatile bool lost;

		public string Host { get; set; }

		public int Port { get; set; }

		public bool IsConnected
		{
			get { return client != null && client.Connected; }
		}

		/// <summary>
		/// The connection ended without Disconnect: the server closed it or it broke.
		/// </summary>
		public bool Lost
		{
			get { return lost; }
		}

		public virtual bool OnRecieve(byte[] packet)
		{
			return true;
		}

		protected virtual void OnRelayRecieve(byte[] packet)
		{
		}

		/// <summary>
		/// Pong, score and the client-to-client range 1800 to 1999 take the relay path.
		/// </summary>
		private static bool IsRelay(ushort id)
		{
			return id == (ushort)eNetMessageID.MSG_PONG || id == (ushort)eNetMessageID.MSG_BS_ON_GA_PLAYER_GAMEPOINT || (id >= (ushort)eNetMessageID.MSG_BS_CLIENT_RELAY_START && id <= (ushort)eNetMessageID.MSG_BS_CLIENT_RELAY_END);
		}

		public bool Connect()
		{
			Disconnect();
			try
			{
				client = new TcpClient();
				client.Connect(Host, Port);
			}
			catch (SocketException e)
			{
				Debug.LogWarning(GetType().Name + " could not connect to " + Host + ":" + Port + ": " + e.Message);
				client = null;
				return false;
			}
			stream = client.GetStream();
			lockRecieve = false;
			lock (recieved)
			{
				recieved.Clear();
				relayed.Clear();
			}
			NetworkStream reading = stream;
			new Thread(() => Read(reading)) { IsBackground = true }.Start();
			return true;
		}

		public void Disconnect()
		{
			TcpClient closing = client;
			client = null;
			stream = null;
			lost = false;
			closing?.Close();
		}

		private void Read(NetworkStream from)
		{
			var reader = new BinaryReader(from);
			try
			{
				while (true)
				{
					ushort size = reader.ReadUInt16();
					byte[] rest = reader.ReadBytes(size - 2);
					if (rest.Length < size - 2)
						break;
					byte[] packet = new byte[size];
					BitConverter.GetBytes(size).CopyTo(packet, 0);
					rest.CopyTo(packet, 2);
					lock (recieved)
					{
						(IsRelay(BitConverter.ToUInt16(packet, 2)) ? relayed : recieved).Enqueue(packet);
					}
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			if (from == stream)
				lost = true;
		}

		/// <summary>
		/// Hands the packets that came in to the handlers; called once a frame.
		/// </summary>
		public void Dispatch()
		{
			while (true)
			{
				byte[] packet;
				lock (recieved)
				{
					if (relayed.Count == 0)
						break;
					packet = relayed.Dequeue();
				}
				OnRelayRecieve(packet);
			}
			while (true)
			{
				byte[] packet;
				lock (recieved)
				{
					if (recieved.Count == 0)
						return;
					packet = recieved.Peek();
				}
				bool handled = true;
				try
				{
					handled = OnRecieve(packet);
				}
				finally
				{
					if (handled)
						lock (recieved)
							recieved.Dequeue();
				}
				if (!handled)
					return;
			}
		}

		protected void Send(byte[] data)
		{
			if (stream == null)
			{
				Debug.LogWarning(GetType().Name + " is not connected");
				return;
			}
			try
			{
				stream.Write(data, 0, data.Length);
			}
			catch (IOException e)
			{
				Debug.LogWarning(GetType().Name + " lost its connection: " + e.Message);
				lost = true;
			}
		}

		public void ReqPing()
		{
			Send(eNetMessageID.MSG_PING, null);
		}

		/// <summary>
		/// Sends a message whose body is a Pack=1 struct, or nothing.
		/// </summary>
		protected void Send(eNetMessageID id, object body)
		{
			Packet packet = new Packet();
			packet.Push((ushort)id);
			if (body != null)
			{
				byte[] bytes = Helper.StructureToPtr(body);
				packet.Push(bytes, bytes.Length);
			}
			packet.UpdateHeader();
			Send(packet.Data);
		}

		/// <summary>
		/// The id and the body of a received packet.
		/// </summary>
		protected static eNetMessageID Open(byte[] packet, out byte[] body)
		{
			body = new byte[packet.Length - 4];
			Array.Copy(packet, 4, body, 0, body.Length);
			return (eNetMessageID)BitConverter.ToUInt16(packet, 2);
		}
	}
}

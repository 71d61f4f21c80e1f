// Stand-in for the game's login, world and battle servers: a TCP listener on 127.0.0.1 with a table
// of handlers by message id, and one thread per connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DiceClient;

namespace Server
{
	/// <summary>
	/// Answers one request: sends what it has to through the session and returns the text that the
	/// log line shows after the message id (e.g. "pID=alice -> 0 uID=1001").
	/// Handlers run one at a time under the server state's lock.
	/// </summary>
	public delegate string Handler(Session session, byte[] body);

	public class Listener : IDisposable
	{
		public readonly string Name;
		readonly TcpListener tcp;
		readonly object stateLock;
		readonly Dictionary<eNetMessageID, Handler> handlers = new Dictionary<eNetMessageID, Handler>();
		readonly List<Session> sessions = new List<Session>();
		Thread acceptThread;
		volatile bool stopped;

		public Listener(string name, int port, object stateLock)
		{
			Name = name;
			this.stateLock = stateLock;
			tcp = new TcpListener(IPAddress.Loopback, port);
			On(eNetMessageID.MSG_PING, Ping);
		}

		/// <summary>
		/// The bound port (the settings' port, or the free one picked for port 0).
		/// </summary>
		public int Port
		{
			get { return ((IPEndPoint)tcp.LocalEndpoint).Port; }
		}

		public void On(eNetMessageID id, Handler handler)
		{
			handlers[id] = handler;
		}

		public void Start()
		{
			tcp.Start();
			acceptThread = new Thread(AcceptLoop);
			acceptThread.IsBackground = true;
			acceptThread.Name = Name + " accept";
			acceptThread.Start();
		}

		public void Dispose()
		{
			stopped = true;
			tcp.Stop();
			List<Session> open;
			lock (sessions)
			{
				open = new List<Session>(sessions);
				sessions.Clear();
			}
			foreach (Session session in open)
			{
				session.Close();
			}
		}

		void AcceptLoop()
		{
			while (!stopped)
			{
				TcpClient client;
				try
				{
					client = tcp.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				client.NoDelay = true;
				Session session = new Session(this, client);
				lock (sessions)
				{
					if (stopped)
					{
						session.Close();
						return;
					}
					sessions.Add(session);
				}
				Thread thread = new Thread(() => Serve(session));
				thread.IsBackground = true;
				thread.Name = Name + " session";
				thread.Start();
			}
		}

		void Serve(Session session)
		{
			try
			{
				while (true)
				{
					ushort id;
					byte[] body;
					if (!session.Receive(out id, out body))
					{
						break;
					}
					Dispatch(session, (eNetMessageID)id, body);
				}
			}
			catch (Exception)
			{
				// The connection closed or broke: dropped quietly.
			}
			session.Close();
			lock (sessions)
			{
				sessions.Remove(session);
			}
		}

		void Dispatch(Session session, eNetMessageID id, byte[] body)
		{
			Handler handler;
			string text;
			lock (stateLock)
			{
				if (handlers.TryGetValue(id, out handler))
				{
					try
					{
						text = handler(session, body);
					}
					catch (IOException)
					{
						throw;
					}
					catch (Exception e)
					{
						session.SendError(id, (ushort)eNetErrorCode.ERR_FAILED);
						text = "failed: " + e.GetType().Name + ": " + e.Message + " -> " + ErrorCode.Text((ushort)eNetErrorCode.ERR_FAILED);
					}
				}
				else
				{
					session.SendError(id, (ushort)eNetErrorCode.ERR_FAILED);
					text = "unhandled (" + body.Length + " bytes) -> " + ErrorCode.Text((ushort)eNetErrorCode.ERR_FAILED);
				}
			}
			Console.WriteLine(Name + ": " + id + " " + text);
		}

		string Ping(Session session, byte[] body)
		{
			session.Send(eNetMessageID.MSG_PONG, new byte[0]);
			return "-> MSG_PONG";
		}
	}

	/// <summary>
	/// One client connection.
	/// </summary>
	public class Session
	{
		public readonly Listener Listener;
		/// <summary>
		/// The account that this connection authenticated as; 0 before.
		/// </summary>
		public int UID;
		/// <summary>
		/// Set once the connection is closed, by either side; what is sent then is dropped.
		/// </summary>
		public volatile bool Closed;
		readonly TcpClient client;
		readonly NetworkStream stream;
		readonly object writeLock = new object();

		public Session(Listener listener, TcpClient client)
		{
			Listener = listener;
			this.client = client;
			stream = client.GetStream();
		}

		/// <summary>
		/// Reads the next packet; false when the connection ended between packets.
		/// </summary>
		public bool Receive(out ushort id, out byte[] body)
		{
			id = 0;
			body = null;
			byte[] sizeBytes = new byte[2];
			int got = stream.Read(sizeBytes, 0, 2);
			if (got == 0)
			{
				return false;
			}
			if (got == 1)
			{
				stream.ReadExactly(sizeBytes, 1, 1);
			}
			int size = sizeBytes[0] | (sizeBytes[1] << 8);
			if (size < Wire.HeaderSize)
			{
				throw new InvalidDataException("packet size " + size);
			}
			byte[] rest = new byte[size - 2];
			stream.ReadExactly(rest, 0, rest.Length);
			id = (ushort)(rest[0] | (rest[1] << 8));
			body = new byte[size - Wire.HeaderSize];
			Array.Copy(rest, 2, body, 0, body.Length);
			return true;
		}

		public void Send(eNetMessageID id, byte[] body)
		{
			byte[] packet = Wire.Packet((ushort)id, body);
			if (Closed)
				return;
			lock (writeLock)
			{
				stream.Write(packet, 0, packet.Length);
			}
		}

		public void Send<T>(eNetMessageID id, T body) where T : struct
		{
			Send(id, Wire.Write(body));
		}

		/// <summary>
		/// An answer that is only an error code, as the client reads for an id with no handler.
		/// </summary>
		public void SendError(eNetMessageID id, ushort code)
		{
			Send(id, Wire.ErrorBody(code));
		}

		public void Close()
		{
			Closed = true;
			client.Close();
		}
	}
}

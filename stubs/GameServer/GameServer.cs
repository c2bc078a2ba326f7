// Stand-in for the game server: the HTTP side (proxy-form and origin-form requests on 127.0.0.1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServerStub
{
	/// <summary>
	/// Listens on 127.0.0.1:port (0 picks a free port, see Port). Each request is answered with
	/// Content-Length and Connection: close. Game state lives in memory for the server's lifetime.
	/// </summary>
	public class GameServer : IDisposable
	{
		readonly int requestedPort;
		readonly Game game = new Game();
		TcpListener listener;

		public int Port { get; private set; }

		/// <summary>The push id a player's last login sent, when the push registration carried it too; else "".</summary>
		public string PushIdOf(string androidId) { return game.PushIdOf(androidId); }

		public GameServer(int port)
		{
			requestedPort = port;
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, requestedPort);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Task.Run(AcceptLoop);
		}

		public void Stop()
		{
			if (listener != null)
				listener.Stop();
			listener = null;
		}

		public void Dispose()
		{
			Stop();
		}

		async Task AcceptLoop()
		{
			TcpListener l = listener;
			while (true)
			{
				TcpClient client;
				try { client = await l.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(client));
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 10000;
					int status;
					string contentType;
					byte[] body = Answer(stream, out status, out contentType);
					string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\n"
						+ "Content-Type: " + contentType + "\r\n"
						+ "Content-Length: " + body.Length + "\r\n"
						+ "Connection: close\r\n\r\n";
					byte[] h = Encoding.ASCII.GetBytes(head);
					stream.Write(h, 0, h.Length);
					stream.Write(body, 0, body.Length);
					stream.Flush();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e.Message);
				}
			}
		}

		byte[] Answer(Stream stream, out int status, out string contentType)
		{
			status = 200;
			contentType = "application/json; charset=utf-8";
			byte[] rest;
			string headText = ReadHead(stream, out rest);
			string[] lines = headText.Split(new[] { "\r\n" }, StringSplitOptions.None);
			string[] requestLine = lines[0].Split(' ');
			string method = requestLine[0].ToUpperInvariant();
			string target = requestLine.Length > 1 ? requestLine[1] : "/";
			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 1; i < lines.Length; i++)
			{
				int c = lines[i].IndexOf(':');
				if (c > 0)
					headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
			}

			if (method == "CONNECT")
			{
				// https through the proxy (e.g. a profile picture): no TLS here, so refuse it.
				status = 502;
				contentType = "text/plain";
				return new byte[0];
			}

			// Proxy form "http://host/path?q" or origin form "/path?q".
			string path = target;
			int scheme = path.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				int slash = path.IndexOf('/', scheme + 3);
				path = slash >= 0 ? path.Substring(slash) : "/";
			}
			int q = path.IndexOf('?');
			string query = q >= 0 ? path.Substring(q + 1) : string.Empty;
			if (q >= 0)
				path = path.Substring(0, q);
			path = path.ToLowerInvariant();

			byte[] body = ReadBody(stream, headers, rest);
			string json;
			if (method == "POST")
			{
				string type;
				headers.TryGetValue("Content-Type", out type);
				json = game.Handle(ParseForm(body, type ?? string.Empty));
			}
			else if (path.EndsWith("/gate_a.asp"))
				json = game.Gate();
			else if (path.EndsWith("/exitad.asp"))
				json = game.ExitAd();
			else
			{
				// Pictures, banners, the push registration GET (its id kept): any reply will do.
				if (path.EndsWith("/ad.asp"))
					game.RegisterPush(ParseForm(Encoding.UTF8.GetBytes(query), string.Empty));
				contentType = "text/plain";
				return Encoding.ASCII.GetBytes("OK");
			}
			return new UTF8Encoding(false).GetBytes(json);
		}

		static string ReadHead(Stream stream, out byte[] rest)
		{
			var buf = new MemoryStream();
			byte[] chunk = new byte[4096];
			while (true)
			{
				int n = stream.Read(chunk, 0, chunk.Length);
				if (n <= 0)
					throw new IOException("connection closed before the request head");
				buf.Write(chunk, 0, n);
				byte[] all = buf.ToArray();
				int end = IndexOf(all, Encoding.ASCII.GetBytes("\r\n\r\n"), 0);
				if (end >= 0)
				{
					rest = new byte[all.Length - end - 4];
					Array.Copy(all, end + 4, rest, 0, rest.Length);
					return Encoding.UTF8.GetString(all, 0, end);
				}
			}
		}

		static byte[] ReadBody(Stream stream, Dictionary<string, string> headers, byte[] rest)
		{
			var buf = new MemoryStream();
			buf.Write(rest, 0, rest.Length);
			string cl;
			int length = headers.TryGetValue("Content-Length", out cl) ? int.Parse(cl) : 0;
			byte[] tmp = new byte[4096];
			while (buf.Length < length)
			{
				int n = stream.Read(tmp, 0, (int)Math.Min(tmp.Length, length - buf.Length));
				if (n <= 0) break;
				buf.Write(tmp, 0, n);
			}
			return buf.ToArray();
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (int i = from; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j]) j++;
				if (j == pattern.Length) return i;
			}
			return -1;
		}

		/// <summary>
		/// Fields of an application/x-www-form-urlencoded or multipart/form-data body, by name
		/// ignoring case (the client spells secure_key, android_id and others in several ways).
		/// </summary>
		static Dictionary<string, string> ParseForm(byte[] body, string contentType)
		{
			var form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string text = Encoding.UTF8.GetString(body);
			int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (contentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && b >= 0)
			{
				string boundary = "--" + contentType.Substring(b + 9).Split(';')[0].Trim().Trim('"');
				foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
				{
					int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
					if (split < 0) continue;
					string partHead = part.Substring(0, split);
					// name="x" or name=x (HttpClient leaves it unquoted)
					int n = partHead.IndexOf(" name=", StringComparison.OrdinalIgnoreCase);
					if (n < 0) continue;
					string name = partHead.Substring(n + 6).Split(';', '\r', '\n')[0].Trim().Trim('"');
					string value = part.Substring(split + 4);
					if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
					form[name] = value;
				}
				return form;
			}
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string name = eq >= 0 ? pair.Substring(0, eq) : pair;
				string value = eq >= 0 ? pair.Substring(eq + 1) : string.Empty;
				form[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
			}
			return form;
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			var server = new GameServer(port);
			server.Start();
			Console.WriteLine("GameServer ready on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}

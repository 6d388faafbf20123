using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests
{
	// A tiny HTTP listener on this machine for the jobs whose requests go out: it keeps the head of each request it gets
	// (its request line and headers) and answers with the reply that the test gives for it, or 404. Set as the host's
	// http_proxy or https_proxy, it sees the requests for outside addresses as the app makes them (an https one as its
	// CONNECT line) without the addresses being changed.
	internal sealed class Listener : IDisposable
	{
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly List<string> requests = new List<string>();
		readonly Func<string, byte[]> reply;

		internal Listener(Func<string, string> reply = null)
			: this(head => reply?.Invoke(head) is string body ? Encoding.UTF8.GetBytes(body) : null)
		{
		}

		/// <summary>A listener whose replies are bytes (a file such as a zip).</summary>
		internal Listener(Func<string, byte[]> reply)
		{
			this.reply = reply;
			listener.Start();
			Accept();
		}

		internal string Address => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

		internal string[] Requests
		{
			get { lock (requests) return requests.ToArray(); }
		}

		async void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Answer(client));
			}
		}

		void Answer(TcpClient client)
		{
			try
			{
				using (client)
				using (var stream = client.GetStream())
				{
					var head = ReadHead(stream);
					lock (requests)
						requests.Add(head);
					var body = reply(head);
					stream.Write(Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Type: application/json\r\nContent-Length: " + (body?.Length ?? 0) + "\r\nConnection: close\r\n\r\n"));
					stream.Write(body ?? new byte[0]);
				}
			}
			catch (IOException)
			{
			}
		}

		static string ReadHead(Stream stream)
		{
			var head = new StringBuilder();
			int b;
			while (!head.ToString().EndsWith("\r\n\r\n") && (b = stream.ReadByte()) >= 0)
				head.Append((char)b);
			return head.ToString();
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}

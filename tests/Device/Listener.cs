using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace Tests
{
	// A tiny HTTP listener on this machine for the jobs whose requests go out: it keeps the head of each request it gets
	// (its request line and headers) and answers with the reply that the test gives for it, or 404. Set as the host's
	// http_proxy or https_proxy, it sees the requests for outside addresses as the app makes them (an https one as its
	// CONNECT line) without the addresses being changed; once it intercepts for a device, it also opens the tunnel and
	// reads the https request in it, as a proxy with its own authority that the device trusts.
	internal sealed class Listener : IDisposable
	{
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly List<string> requests = new List<string>();
		readonly Func<string, byte[]> reply;
		X509Certificate2 authority;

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

		/// <summary>Makes the listener the device's https proxy that answers inside the tunnel: the device trusts the
		/// listener's own authority (SSL_CERT_FILE), and the requests kept are those in the tunnels.</summary>
		internal void Intercept(Device device)
		{
			using var key = RSA.Create(2048);
			var request = new CertificateRequest("CN=Test listener", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			authority = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(2));
			var file = Path.Combine(device.Folder, "authority.pem");
			File.WriteAllText(file, authority.ExportCertificatePem());
			device.Environment["SSL_CERT_FILE"] = file;
			device.Environment["https_proxy"] = Address;
			device.Environment["no_proxy"] = "127.0.0.1,localhost";
		}

		X509Certificate2 CertificateFor(string host)
		{
			using var key = RSA.Create(2048);
			var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			var names = new SubjectAlternativeNameBuilder();
			names.AddDnsName(host);
			request.CertificateExtensions.Add(names.Build());
			using var certificate = request.Create(authority, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1), Guid.NewGuid().ToByteArray());
			return X509CertificateLoader.LoadPkcs12(certificate.CopyWithPrivateKey(key).Export(X509ContentType.Pkcs12), null);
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
					if (authority != null && head.StartsWith("CONNECT "))
					{
						stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
						using var tunnel = new SslStream(stream);
						tunnel.AuthenticateAsServer(CertificateFor(head.Split(' ')[1].Split(':')[0]));
						Reply(tunnel, ReadHead(tunnel));
						return;
					}
					Reply(stream, head);
				}
			}
			catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException)
			{
			}
		}

		void Reply(Stream stream, string head)
		{
			lock (requests)
				requests.Add(head);
			var body = reply(head);
			stream.Write(Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Type: application/json\r\nContent-Length: " + (body?.Length ?? 0) + "\r\nConnection: close\r\n\r\n"));
			stream.Write(body ?? new byte[0]);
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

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
	// CONNECT line) without the addresses being changed. With Intercept it answers an https request too: it opens the tunnel
	// and speaks TLS in it with a certificate for the host from its own authority, which a device trusts through
	// SSL_CERT_FILE=Listener.Authority; the request is then kept as "GET https://host/path ...".
	internal sealed class Listener : IDisposable
	{
		static readonly X509Certificate2 Root = MakeRoot();

		/// <summary>The file of the listener's certificate authority (PEM), for a device's SSL_CERT_FILE.</summary>
		internal static readonly string Authority = WriteAuthority();

		/// <summary>Whether https requests (CONNECT) are answered inside the tunnel.</summary>
		internal bool Intercept { get; set; }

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
				using (Stream stream = client.GetStream())
				{
					var head = ReadHead(stream);
					lock (requests)
						requests.Add(head);
					if (Intercept && head.StartsWith("CONNECT "))
					{
						var host = head.Split(' ')[1].Split(':')[0];
						stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
						using var tls = new SslStream(stream);
						tls.AuthenticateAsServer(Leaf(host));
						head = ReadHead(tls);
						int path = head.IndexOf(' ') + 1;
						head = head.Insert(path, "https://" + host);
						lock (requests)
							requests.Add(head);
						Reply(tls, head);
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
			var body = reply(head);
			stream.Write(Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Type: application/json\r\nContent-Length: " + (body?.Length ?? 0) + "\r\nConnection: close\r\n\r\n"));
			stream.Write(body ?? new byte[0]);
		}

		static X509Certificate2 MakeRoot()
		{
			var request = new CertificateRequest("CN=Test listener authority", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
			request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
			return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
		}

		static string WriteAuthority()
		{
			var file = Path.Combine(Path.GetTempPath(), "listener-authority-" + Environment.ProcessId + ".pem");
			File.WriteAllText(file, Root.ExportCertificatePem());
			return file;
		}

		static readonly Dictionary<string, X509Certificate2> Leaves = new Dictionary<string, X509Certificate2>();

		static X509Certificate2 Leaf(string host)
		{
			lock (Leaves)
				return Leaves.TryGetValue(host, out var leaf) ? leaf : Leaves[host] = MakeLeaf(host);
		}

		static X509Certificate2 MakeLeaf(string host)
		{
			var key = RSA.Create(2048);
			var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			var names = new SubjectAlternativeNameBuilder();
			names.AddDnsName(host);
			request.CertificateExtensions.Add(names.Build());
			using var certificate = request.Create(Root, Root.NotBefore, Root.NotAfter, Guid.NewGuid().ToByteArray());
			return X509CertificateLoader.LoadPkcs12(certificate.CopyWithPrivateKey(key).Export(X509ContentType.Pfx), null);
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

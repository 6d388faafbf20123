// Stand-in for Mono.Android's Java.Net.URL: a URL, whose connections come from the handler that the process's
// stream handler factory gives for its protocol. The factory can be set once, as in Java.
using System;

namespace Java.Net
{
	public sealed partial class URL : Java.Lang.Object
	{
		static readonly object sync = new object();
		static IURLStreamHandlerFactory factory;

		public URL(string spec)
		{
			if (!System.Uri.TryCreate(spec, UriKind.Absolute, out var uri))
				throw new MalformedURLException("no protocol: " + spec);
			Uri = uri;
		}

		internal System.Uri Uri { get; }

		public string Protocol
		{
			get { return Uri.Scheme; }
		}

		public string Host
		{
			get { return Uri.Host; }
		}

		/// <summary>The port the URL names, -1 when it names none.</summary>
		public int Port
		{
			get { return Uri.IsDefaultPort && !Uri.OriginalString.Contains(":" + Uri.Port) ? -1 : Uri.Port; }
		}

		/// <summary>The path with the query, "" when there is neither.</summary>
		public string File
		{
			get { return Uri.PathAndQuery == "/" && !Uri.OriginalString.EndsWith("/") ? string.Empty : Uri.PathAndQuery; }
		}

		public static void SetURLStreamHandlerFactory(IURLStreamHandlerFactory fac)
		{
			lock (sync)
			{
				if (factory != null)
					throw new Java.Lang.Error("factory already defined");
				factory = fac;
			}
		}

		/// <summary>The content: through the stream handler factory's handler for this protocol when it gives one,
		/// else http and https by an HTTP GET and file from this machine's disk.</summary>
		public System.IO.Stream OpenStream()
		{
			URLStreamHandler handler;
			lock (sync)
				handler = factory?.CreateURLStreamHandler(Protocol);
			if (handler != null)
				return handler.Open(this).InputStream;
			switch (Protocol)
			{
				case "http":
				case "https":
					using (var client = new System.Net.Http.HttpClient())
					{
						var response = client.GetAsync(Uri, System.Net.Http.HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
						if (!response.IsSuccessStatusCode)
							throw new Java.IO.FileNotFoundException(ToString());
						var content = new System.IO.MemoryStream();
						response.Content.ReadAsStream().CopyTo(content);
						content.Position = 0;
						return content;
					}
				case "file":
					return System.IO.File.OpenRead(Uri.LocalPath);
				default:
					throw new MalformedURLException("unknown protocol: " + Protocol);
			}
		}

		public override string ToString()
		{
			return Uri.OriginalString;
		}
	}
}

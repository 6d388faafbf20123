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

		public static void SetURLStreamHandlerFactory(IURLStreamHandlerFactory fac)
		{
			lock (sync)
			{
				if (factory != null)
					throw new Java.Lang.Error("factory already defined");
				factory = fac;
			}
		}

		/// <summary>A connection through the factory's handler for this protocol.</summary>
		public URLConnection OpenConnection()
		{
			URLStreamHandler handler;
			lock (sync)
				handler = factory?.CreateURLStreamHandler(Protocol);
			if (handler == null)
				throw new MalformedURLException("unknown protocol: " + Protocol);
			return handler.Open(this);
		}

		public override string ToString()
		{
			return Uri.OriginalString;
		}
	}
}

/*
 * Sets up a shared static string cache whose callback reads a memory stream to text, and maps each
 * row to a formatted string (JT) or an HIZ (KT) built from the same three columns.
 */
using System;
using System.IO;
using System.Web;

using Pelvedor.Platform.Shared;
using Pelvedor.Platform.Shared.Services;



namespace A
{
	[QNV("Foto", 2, "Picasa")]
	[EWV(AllMembers = true)]
	sealed class RIZ : ZZV<HIZ>
	{
		internal static RNV<string, string> W;
		private static RNV<string, string>.WNV streamReaderCallback;

		static RIZ()
		{
			var capacity = 25;
			var cacheName = XMO.W(494819);

			var emptyValue = string.Empty;
			if (streamReaderCallback == null)
				streamReaderCallback = ReadStreamAsString;

			// Passes capacity 25, the string-empty default value and a one-hour span.
			W = new RNV<string, string>(capacity, cacheName, emptyValue, streamReaderCallback, new TimeSpan(1, 0, 0), 8, null);
		}

		protected override string JT(DKV row)
		{
			return string.Format(XMO.W(494796), row[XMO.W(490055)], row[XMO.W(378046)], row[XMO.W(336959)]);
		}

		protected override HIZ KT(DKV row)
		{
			// The last two columns come in the opposite order from JT's format arguments.
			return new HIZ(row[XMO.W(490055)], row[XMO.W(336959)], row[XMO.W(378046)]);
		}

		static string ReadStreamAsString(MemoryStream stream)
		{
			// Disposing the reader also disposes the stream, so it can't be read again after this.
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}
	}
}

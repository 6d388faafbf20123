/*
 * Connector that turns a content item into an FWM built from three of its fields and keys it by a
 * string formatted from the same fields; the static cache RW, created once, turns each downloaded
 * stream into text with ReadText.
 */
using System;
using Android.Content;
using Pelvedor.DataModels;
using System.IO;

namespace A
{
	[ZAD(AllMembers = true)]
	[ABD("Foto", 2, "Picasa")]
	internal sealed class GRM : AMD<FWM>
	{
		internal static GKD<string, string> RW;

		static GRM()
		{
			int count = 25;
			string name = KHJ.J(502701);
			string suffix = string.Empty;

			RW = new GKD<string, string>(count, name, suffix, new GKD<string, string>.TKD(ReadText), new TimeSpan(1, 0, 0), 8, null);
		}

		protected override string IUM(XCD D)
		{
			return string.Format(KHJ.J(502678), D[KHJ.J(140042)],
					D[KHJ.J(502485)], D[KHJ.J(225025)]);
		}

		/// <summary>
		/// Passes the fields in a different order from the format arguments in IUM.
		/// </summary>
		protected override FWM NUM(XCD D)
		{
			return new FWM(D[KHJ.J(140042)], D[KHJ.J(225025)], D[KHJ.J(502485)]);
		}

		private static string ReadText(MemoryStream D)
		{
			StreamReader streamReader = new StreamReader(D);
			try
			{
				return streamReader.ReadToEnd();
			}
			finally
			{
				if (streamReader != null)
				{
					((System.IDisposable)streamReader).Dispose();
				}
			}
		}

	}
}

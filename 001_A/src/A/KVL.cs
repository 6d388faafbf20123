using Pelvedor;

namespace A
{
	internal sealed class KVL
	{
		private string textOne;

		private string textTwo;

		private string textThree;

		internal string TextOne
		{
			get
			{
				return this.textOne;
			}
			set
			{
				this.textOne = value;
			}
		}

		internal string TextTwo
		{
			get
			{
				return this.textTwo;
			}
			set
			{
				this.textTwo = value;
			}
		}

		internal string TextThree
		{
			get
			{
				return this.textThree;
			}
			set
			{
				this.textThree = value;
			}
		}

		private KVL()
		{
		}

		public KVL(FEL sender)
		{
			string text;
			string text2;
			string text3 = string.Empty;
			NDL.J(sender, out text, out text2, out text3);
			this.TextOne = text;
			this.TextTwo = text2;
			this.TextThree = text3;
		}

		public KVL(MediaRssChannel sender)
		{
			string text;
			string text2;
			string text3 = string.Empty;
			DataExtensions.ParseAlbumTitle(sender.Title, sender.ItunesAuthor, sender.Copyright, out text, out text2, out text3);
			// Decoding runs before tag removal, so tags written as entities are decoded first and
			// only then reach the stripping step.
			this.TextOne = DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(text));
			this.TextTwo = DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(text2));
			this.TextThree = DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(text3));
		}
	}

	/// <summary>
	/// NDL.J with a track: the three lines of KVL as DWTrack.ParseTrackTitle gives them.
	/// </summary>
	internal static partial class NDL
	{
		internal static void J(FEL track, out string title, out string subTitle, out string artist)
		{
			title = track.Title ?? string.Empty;
			artist = track.Artists ?? string.Empty;
			subTitle = track.Album != null && track.Album.Title != null ? track.Album.Title : string.Empty;
			// A missing title, artist or album becomes an empty string. With no artist and " - "
			// after the first character, the title is split: "Band - Song" gives artist "Band" and
			// title "Song". A title that starts with " - " stays whole.
			var dash = title.IndexOf(" - ", System.StringComparison.Ordinal);
			if (artist.Length == 0 && dash > 0)
			{
				artist = title.Substring(0, dash).Trim();
				title = title.Substring(dash + 3).Trim();
			}
		}
	}
}

using Pelvedor;
namespace A
{
	/// <summary>
	/// Holds the three display lines derived from a track or a channel (a copy of Pelvedor.MSTitle).
	/// </summary>
	internal sealed class DataModelParser
	{
		string mTitle;
		string mSubTitle;
		string mFooterText;

		/// <summary>
		/// Private, so instances come only from a track or a channel.
		/// </summary>
		DataModelParser()
		{
		}
		public DataModelParser (DWTrack track)
		{
			string title;
			string subTitle;
			// The initial value is overwritten, since an out argument must be assigned by the
			// callee.
			string footerText = string.Empty;
			track.ParseTrackTitle(out title, out subTitle, out footerText);
			TextOne = title;
			TextTwo = subTitle;
			TextThree = footerText;
		}
		public DataModelParser (MediaRssChannel channel)
		{
			string title;
			string subTitle;
			string footerText = string.Empty;
			DataExtensions.ParseAlbumTitle(channel.Title, channel.ItunesAuthor, channel.Copyright, out title, out subTitle, out footerText);
			// Decoding runs before stripping, so tags that arrive entity-encoded become real tags
			// and are removed too.
			TextOne = DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(title));
			TextTwo = DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(subTitle));
			TextThree = DataExtensions.RemoveHtmlTags(DataExtensions.HtmlDecode(footerText));
		}

		internal string TextOne {
			get {
				return mTitle;
			}
			set {
				mTitle = value;
			}
		}	

		internal string TextTwo {
			get {
				return mSubTitle;
			}
			set {
				mSubTitle = value;
			}
		}

		internal string TextThree {
			get {
				return mFooterText;
			}
			set {
				mFooterText = value;
			}
		}
	}
}

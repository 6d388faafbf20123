using Pelvedor;
namespace A
{
	/// <summary>
	/// Holds the three display lines derived from a track or a channel.
	/// </summary>
	internal sealed class DataModelParser
	{
		string mTitle;
		string mSubTitle;
		string mFooterText;

		DataModelParser()
		{
		}
		public DataModelParser (CXI track)
		{
			string title;
			string subTitle;
			string footerText = string.Empty;
			WDI.Z(track, out title, out subTitle, out footerText);
			TextOne = title;
			TextTwo = subTitle;
			TextThree = footerText;
		}
		public DataModelParser (MediaRssChannel channel)
		{
			string title;
			string subTitle;
			string footerText = string.Empty;
			WDI.Z(channel.Title, channel.ItunesAuthor, channel.Copyright, out title, out subTitle, out footerText);
			TextOne = WDI.Z(WDI.Y(title));
			TextTwo = WDI.Z(WDI.Y(subTitle));
			TextThree = WDI.Z(WDI.Y(footerText));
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

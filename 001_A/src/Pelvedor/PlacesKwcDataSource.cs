/*
 * Supplies the places widget with a new PlacesConnector for each entry, cached under the entry's
 * Id alone.
 */
namespace Pelvedor
{
	sealed class PlacesKwcDataSource : OnlineKwcDataSource<OnlineConnector>
	{
		public PlacesKwcDataSource() : base()
		{

		}

		protected override string GetCacheKey(KwcDataSource kwc)
		{
			return string.Format("{0}", kwc.Id);

		}
		protected override OnlineConnector CreateOnlineConnector(KwcDataSource kwc)
		{
			return new PlacesConnector(kwc, false, true, false);
		}

	}
}

/*
 * Builds connectors for the photo widgets registered on this class. The plain photo widget gets a
 * connector from its factory, and every other widget gets a FotoConnector fed from the resolved
 * source entry. A target widget with exactly one data source is swapped for that source first.
 * Both the connector and the cache key use getFotoKwcDataSource to lift client-only entries to a
 * parent entry.
 */
using System;
using System.Linq;

namespace Pelvedor
{
    [KwcWidget("FotoUploadDataSource", 0)]
    [KwcWidget("foto2")]
    [KwcWidget("FotoFacebookAlbumDataSource", 0, "Facebook")]
    [KwcWidget("FotoInstagramDataSource", 0)]
    [KwcWidget("FotoPicasaDataSource", 0)]
    [KwcWidget("FotoFlickrDataSource", 0)]
    [Preserve(AllMembers = true)]
    sealed class FotoKwcDataSource : OnlineKwcDataSource<OnlineConnector>
    {
        protected override OnlineConnector CreateOnlineConnector(KwcDataSource kwc)
        {
            // The child replaces kwc only when kwc is not a data source itself and has exactly one
            // data source; otherwise kwc stays as given.
            if (!kwc.IsDataSource) // Я целевой виджет
            {
                if (kwc.DataSources != null)
                {
                    if (kwc.DataSources.Count == 1) // Композит
                    {
                        kwc = kwc.DataSources.First();
                    }
                }
            }

            KwcDataSource fotoKwc = getFotoKwcDataSource(kwc);
            KwcDataSource sourceKwc = getFotoKwcDataSource(KwcDataSourceHelper.ResolveSource(kwc));

            if (kwc.Widget.Equals(PelvedorWidget.WIDGET_FOTO, StringComparison.CurrentCultureIgnoreCase))
            {
                return new FotoWidgetConnectorFactory().Create(kwc);
            }

            // The photo entry is passed on only when it is a data source; otherwise the connector
            // gets null.
            return new FotoConnector(ContentRequestFactory.Create(sourceKwc, true, null), fotoKwc != null && fotoKwc.IsDataSource ? fotoKwc : null);
        }

        protected override string GetCacheKey(KwcDataSource kwc)
        {
            // For example, an entry with Id 42, or one whose nearest non-client-only ancestor has
            // Id 42, caches under "FotoCache42".
            return string.Format("FotoCache{0}", getFotoKwcDataSource(kwc).Id);
        }

        /// <summary>
        /// Climbs from client-only entries to the nearest non-client-only ancestor; returns null
        /// when the result has no parent, which makes callers that read Id fail.
        /// </summary>
        private KwcDataSource getFotoKwcDataSource(KwcDataSource kwc)
        {
            if (kwc.IsClientOnly)
            {
                if (kwc.Parent != null)
                    return getFotoKwcDataSource(kwc.Parent);
            }

            if (kwc.Parent == null)
                return null;

            return kwc;
        }
    }
}

/*
 * Connector that delegates to PRM when the widget matches one value, and otherwise builds a JWM
 * from the item resolved above AHD.Z's result, plus the resolved item itself when it is a data
 * source.
 */
using System;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Pelvedor.DataModels;
using GoogleMapsExtensions;

namespace A
{
	[ABD("FotoPicasaDataSource", 0)]
	[ZAD(AllMembers = true)]
	[ABD("FotoFacebookAlbumDataSource", 0, "Facebook")]
	[ABD("FotoFlickrDataSource", 0)]
	[ABD("FotoInstagramDataSource", 0)]
	[ABD("foto2")]
	[ABD("FotoUploadDataSource", 0)]
	internal sealed class XRM : AMD<PLM>
	{
	    protected override string IUM(XCD D)
	    {
	        return string.Format(KHJ.J(502724), this.ResolveContentItem(D).Id);
	    }

	    protected override PLM NUM(XCD D)
		{
			// An item that is not a data source but has exactly one is replaced by it; with none
			// or several the item stays as given.
			if (!D.IsDataSource)
			{
				if (D.DataSources != null)
				{
					if (D.DataSources.Count == 1)
					{
						D = D.DataSources.First<XCD>();
					}
				}
			}

			var specialContent = ResolveContentItem(D);
			var parentContent = ResolveContentItem(AHD.Z(D));

			// Compared ignoring case under the current culture.
			if (D.Widget.Equals(KHJ.J(208967), StringComparison.CurrentCultureIgnoreCase))
			{
				return new PRM().NZM(D);
			}

			return new JWM(QGM.N(parentContent, true), specialContent.IsDataSource ? specialContent : null);


		}

        /// <summary>
        /// Same climb as in SRM: client-only items defer to their parent, and a parentless item
        /// gives null.
        /// </summary>
        private XCD ResolveContentItem(XCD D)
        {
            if (!D.IsClientOnly || D.Parent == null)
            {
                if (D.Parent == null)
                    return null;
                return D;
            }
            return ResolveContentItem(D.Parent);
        }
	}
}

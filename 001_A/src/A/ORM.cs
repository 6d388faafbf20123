/*
 * PRM builds a request listing the albums under an item's id, or null when the id is empty; HRM.D
 * returns a wall message's text.
 */
using System.Linq;
using FacebookModel;
using Pelvedor.DataModels;
using System;

namespace A
{
	[ZAD(AllMembers = true)]
	[ABD("Foto2", 2)]
	[ABD("FotoFacebookAlbumDataSource", 2, "Facebook")]
	internal sealed class PRM : AMD<PLM>
	{

		protected override string IUM(XCD D)
		{
			return D[KHJ.J(193987)] ?? string.Empty;
		}

		protected override PLM NUM(XCD D)
		{
			if (string.IsNullOrEmpty(D[KHJ.J(193987)]))
				return null;

			string url = FacebookDataSource.Instance.BuildGraphUrl(D[KHJ.J(193987)] + KHJ.J(499865), false);
			return new YRM<FacebookModel.RootObject<FacebookModel.Album>>(new JKD(url, url.GetHashCode().ToString(), KHJ.J(500033), null, null), FacebookDataSource.Instance.DataCache, FacebookDataSource.Session)
			{
				ParseDataAsListHandler = ToCmsItems
			};
		}
		/// <summary>
		/// A null page gives null; albums with count 0 are dropped, e.g. ten albums with two empty
		/// give eight items.
		/// </summary>
		private static object ToCmsItems(Type D, RootObject<Album> J)
		{
			if (J != null)
			{
				return (from album in J.data
						where album.count != 0
						select album.ToCmsItem()).ToList();
			}
			return null;
		}
	}


	internal static class HRM
	{
		public static string D(WallMessage D)
		{
			return D.Message;
		}
	}
}

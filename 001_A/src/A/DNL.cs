/*
 * Builds the request that fetches a widget's photo albums. The widget's API_ID value serves as the
 * key returned by WG, and it is joined with "/albums" and passed to PNL.RS.RS to form the request
 * URL. A missing API_ID gives an empty key and no request. The shared static ParseDataAsList
 * handler turns the fetched root object into a list of items and drops albums whose count is zero.
 */
namespace A
{
	using System;
	using System.Linq;

	using Newtonsoft.Json;

	using A;

	/// <summary>
	/// Photo albums
	/// </summary>
	[DWAdapterId("Foto2",2)]
	[DWAdapterId("FotoFacebookAlbumDataSource",2, "Facebook")]
	[DataSourcePersistent(AllMembers = true)]
	internal sealed class DNL : CLF<DHL>
	{
		private static MHL<FacebookModel.RootObject<FacebookModel.Album>, string, string>.HHL s_ParseDataAsList;

		public DNL()
		{
		}

		/// <summary>
		/// Gets the ops.
		/// </summary>
		/// <returns>The ops.</returns>
		protected override string WG(JAF widget)
		{
			return widget[DataSourceCustomProperties.API_ID] ?? string.Empty;
		}

		/// <summary>
		/// Gets the pipeline.
		/// </summary>
		/// <returns>The pipeline.</returns>
		protected override DHL AG(JAF widget)
		{
			if (string.IsNullOrEmpty(widget[DataSourceCustomProperties.API_ID]))
				return null;

			var url = PNL.RS.RS(widget[DataSourceCustomProperties.API_ID] + "/albums", cursor: false);
			var request = new ZNL<FacebookModel.RootObject<FacebookModel.Album>>(new QTF(url, url.GetHashCode().ToString(), "GET"), PNL.RS.hwv, PNL.RS);
			// The delegate is created on first use and kept in the static field, so later requests
			// reuse that instance.
			request.ParseDataAsListHandler = s_ParseDataAsList ?? (s_ParseDataAsList = ParseDataAsList);
			return request;
		}

		private static object ParseDataAsList(System.Type type, FacebookModel.RootObject<FacebookModel.Album> dataObject)
		{
			if (dataObject != null)
			{
				return (from item in dataObject.data
					where !(item.count == 0)
					select item.ToCmsItem()).ToList();

			}
			return null;
		}
	}
}

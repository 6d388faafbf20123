/*
 * Wraps an existing Pelvedor.ServiceProvider to check its authorization parameters for unfilled
 * required entries, read seven application settings by keys from BIN.N, and derive a request's URI
 * and headers. Both request methods parse request.Url into a Uri, so a malformed Url fails there
 * before anything is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor;
using Pelvedor.DataModel;
using System.Net;

namespace A
{
	sealed class QueryWebService : Pelvedor.ServiceProvider
	{
		public QueryWebService(Pelvedor.ServiceProvider source) : base(source)
		{
		}
		/// <summary>
		/// True when any parameter is required and has both Value and DefaultValue null; an empty
		/// parameter list gives false.
		/// </summary>
		internal bool HasMissingRequiredInput { get { return base.DataProviderAuthorizationParameters.Any(p => p.IsRequired && p.Value == null && p.DefaultValue == null); } }

		internal string ConfigurationValue1 { get { return ApplicationItem[BIN.N(251174)]; } }
		internal string ConfigurationValue2 { get { return ApplicationItem[BIN.N(251185)]; } }
		internal string ConfigurationValue3 { get { return ApplicationItem[BIN.N(251208)]; } }
		internal string ConfigurationValue4 { get { return ApplicationItem[BIN.N(251225)]; } }
		internal string ConfigurationValue5 { get { return ApplicationItem[BIN.N(251250)]; } }
		internal string ConfigurationValue6 { get { return ApplicationItem[BIN.N(251277)]; } }
		internal string ConfigurationValue7 { get { return ApplicationItem[BIN.N(251320)]; } }

		/// <summary>
		/// Returns the Uri built from request.Url itself, query string included.
		/// </summary>
		internal Uri BuildRequestUri(Pelvedor.DataModel.AMWebservice request)
		{
			Guard.NotNull(BIN.N(233969), request);
			var uri = new Uri(request.Url);
			var query = new Dictionary<string, string>();

			var nvc = System.Web.HttpUtility.ParseQueryString(uri.Query);
			if (nvc != null)
			{
				foreach (string key in nvc.AllKeys)
				{
					if (key != null) query[key] = nvc[key];
				}
			}
			return uri;
		}
		/// <summary>
		/// Overrides the base method to return a new header collection with no entries.
		/// </summary>
		internal override WebHeaderCollection GetWebHeaderCollection(Pelvedor.DataModel.AMWebservice request)
		{
			Guard.NotNull(BIN.N(233969), request);
			var uri = new Uri(request.Url);
			var query = new Dictionary<string, string>();

			var nvc = System.Web.HttpUtility.ParseQueryString(uri.Query);
			if (nvc != null)
			{
				foreach (string key in nvc.AllKeys)
				{
					if (key != null) query[key] = nvc[key];
				}
			}
			return new WebHeaderCollection()
			{
			};
		}
	}
}

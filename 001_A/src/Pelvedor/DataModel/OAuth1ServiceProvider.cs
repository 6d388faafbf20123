/*
 * Reads OAuth 1 consumer credentials, token values and endpoint addresses from ApplicationItem
 * under fixed keys. It also decides whether a login is needed from the authorization parameters.
 * Both web-feed methods start from the webservice's Url and copy its query pairs into a
 * dictionary.
 */
using System;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using Pelvedor.IoC;

namespace Pelvedor.DataModel
{
	internal class OAuth1ServiceProvider : ServiceProvider
	{
		internal bool IsLoginRequired
		{
			get
			{
				// True when any parameter is required yet has neither a value nor a default. An
				// empty parameter list gives false.
				return this.DataProviderAuthorizationParameters.Any(parameter => parameter.IsRequired && parameter.Value == null && parameter.DefaultValue == null);
			}
		}

		internal string Token
		{
			get { return this.ApplicationItem["Token"]; }
		}

		internal string TokenSecret
		{
			get { return this.ApplicationItem["TokenSecret"]; }
		}

		internal string ConsumerKey
		{
			// The consumer key and secret are stored under the ClientId and ClientSecret keys.
			get { return this.ApplicationItem["ClientId"]; }
		}

		internal string ConsumerSecret
		{
			get { return this.ApplicationItem["ClientSecret"]; }
		}

		internal string RequestTokenUrl
		{
			get { return this.ApplicationItem["TokenEndPoint"]; }
		}

		internal string AuthorizationUrl
		{
			get { return this.ApplicationItem["AuthorizationEndPoint"]; }
		}

		internal string AccessTokenUrl
		{
			get { return this.ApplicationItem["AccessTokenEndPoint"]; }
		}

		public OAuth1ServiceProvider(ServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		#region Web feeds

		internal Uri GetSignedUrl(AMWebservice webservice)
		{
			Arg.NotNull("webservice", webservice);

			// new Uri throws UriFormatException when the Url is relative or malformed.
			var url = new Uri(webservice.Url);
			var parameters = new Dictionary<string, string>();

			var urlParameters = HttpUtility.ParseQueryString(url.Query);

			if (urlParameters != null)
			{
				// A repeated query key comes back joined by commas, so "?a=1&a=2" stores "1,2".
				foreach (string key in urlParameters.AllKeys)
					parameters[key] = urlParameters[key];
			}

			// The Uri is returned exactly as parsed from webservice.Url.
			return url;
		}

		internal override WebHeaderCollection GetWebHeaderCollection(AMWebservice webservice)
		{
			Arg.NotNull("webservice", webservice);

			var url = new Uri(webservice.Url);
			var parameters = new Dictionary<string, string>();

			var urlParameters = HttpUtility.ParseQueryString(url.Query);

			if (urlParameters != null)
			{
				foreach (string key in urlParameters.AllKeys)
					parameters[key] = urlParameters[key];
			}

			var headers = new WebHeaderCollection();

			// The returned collection holds no headers.
			return headers;
		}

		#endregion
	}
}

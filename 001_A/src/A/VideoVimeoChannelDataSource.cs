/*
 * Builds Vimeo API data sources for an application item, either for a single video or for a user's
 * or channel's video list, and all of them share one static cache. RKN chooses the kind from the
 * item's Url. CreateSource wires in paging, JSON parsing and conversion to VMVideo items, and
 * CreateRequest adds a bearer token header to every request. CKN derives the item key from the
 * same fields.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;

	using Newtonsoft.Json;

	using Pelvedor;

	[ON("VideoNew",2,"Vimeo")]
	[DK(AllMembers = true)]
	internal sealed class VideoVimeoChannelDataSource : YPL<TCL>
	{
		readonly string accessToken = "YOUR_VIMEO_ACCESS_TOKEN";
		readonly string apiHost = "api.vimeo.com";
		/// <summary>
		/// The TimeSpan argument works out to 60 / 2 = 30 minutes.
		/// </summary>
		static readonly NPL<string, string> Cache = new NPL<string, string>(0x0a, "VideoVimeoChannelDataSource", string.Empty, new NPL<string, string>.ZAL(Pelvedor.CacheProcessHandler.Default), new System.TimeSpan(0, 60 / 2, 0), 8, null);


		public VideoVimeoChannelDataSource() { }

		internal NetworkRequest CreateRequest(string Q)
		{
			WebHeaderCollection headers = new WebHeaderCollection();
			headers.Add(HttpRequestHeader.Authorization, string.Format("Bearer {0}", this.accessToken));

			// The cache file name is the URL's hash code followed by -j.dat.
			return new NetworkRequest(Q, string.Format(((object)Q).GetHashCode().ToString() + "-j.dat"), "VideoVimeoChannelDataSource", (NetworkCredential)null, headers);
		}

		protected override string CKN(GPL Q)
		{
			string k = string.Empty;
			if (!string.IsNullOrEmpty(Q["Url"]))
			{
				k = Q["Url"].Substring(Q["Url"].LastIndexOf('/') + 1);
				if (Q["Url"].Contains("/videos/"))
					return k;
			}
			if (!string.IsNullOrEmpty(GSL.Q(Q["ApiUserName"], Q["ApiChannel"])))
				return GSL.Q(Q["ApiUserName"], Q["ApiChannel"]);
			return GSL.Q(Q["ApiUrl"], k);
		}

		/// <summary>
		/// A Url containing /videos/ in any letter case gives a single-video source for its last
		/// segment. A non-empty ApiUrl then gives null. Any other item gets a channel source on the
		/// users videos endpoint.
		/// </summary>
		protected override TCL RKN(GPL Q)
		{
			string urlPlaceHolder = Q["Url"];
			string userAndChannel = GSL.Q(Q["ApiUserName"], Q["ApiChannel"]);
			string apiURI = Q["ApiUrl"];
			bool videoAssociationFound = !string.IsNullOrEmpty(urlPlaceHolder) && urlPlaceHolder.ToLowerInvariant().Contains("/videos/");
			if (!string.IsNullOrEmpty(urlPlaceHolder))
				urlPlaceHolder = Q["Url"].Substring(Q["Url"].LastIndexOf('/') + 1);
			if (videoAssociationFound)
				return this.CreateSource(this.BuildVideoUrl(urlPlaceHolder), RequestKind.Video);
			if (!string.IsNullOrEmpty(apiURI))
				return null;
			return this.CreateSource(this.BuildUserVideosUrl(GSL.Q(userAndChannel, urlPlaceHolder)), RequestKind.Channel);
		}

		/// <summary>
		/// Both kinds get the same paging, parsing and list handlers, and each response is cached
		/// under the hash code of its request URL.
		/// </summary>
		TCL CreateSource(string Q, RequestKind N)
		{
			if (RequestKind.Channel == N)
				return new SCL<VimeoRootObject, string>(this.CreateRequest(Q), VideoVimeoChannelDataSource.Cache, null, null, (ICL<VimeoRootObject, string, string>.PCL)((NetworkRequest request) => ((object)request.Url).GetHashCode().ToString()))
				{
					HasNextPage = this.HasMorePages,
					GetNextPage = this.GetNextPageRequest,
					ParseHandler = this.ParseResponse,
					ParseDataAsListHandler = this.ToVideoList
				};
			else if (RequestKind.Video == N)
				return new SCL<VimeoRootObject, string>(this.CreateRequest(Q), VideoVimeoChannelDataSource.Cache, null, null, (ICL<VimeoRootObject, string, string>.PCL)((NetworkRequest request) => ((object)request.Url).GetHashCode().ToString()))
				{
					HasNextPage = this.HasMorePages,
					GetNextPage = this.GetNextPageRequest,
					ParseHandler = this.ParseResponse,
					ParseDataAsListHandler = this.ToVideoList
				};
			return null;
		}

		string BuildVideoUrl(string Q)
		{
			return string.Format("https://{0}/videos/{1}", this.apiHost, Q);
		}

		string BuildUserVideosUrl(string Q)
		{
			return string.Format("https://{0}/users/{1}/videos", this.apiHost, Q);
		}

		/// <summary>
		/// Another page exists only when the reply has paging with a non-empty next link.
		/// </summary>
		bool HasMorePages(VimeoRootObject Q, NetworkRequest N)
		{
			if (Q == null)
				return false;
			if (Q.paging == null)
				return false;
			if (string.IsNullOrEmpty(Q.paging.next))
				return false;
			return true;
		}

		NetworkRequest GetNextPageRequest(VimeoRootObject Q, NetworkRequest N)
		{
			var Z = N.Z(string.Format("https://{0}{1}", this.apiHost, Q.paging.next));
			return Z;
		}

		/// <summary>
		/// Deserialization errors are caught and passed to YK.V, and the method then returns null,
		/// which HasMorePages and ToVideoList both accept.
		/// </summary>
		VimeoRootObject ParseResponse(string Q, KCL N)
		{
			try
			{
				return JsonConvert.DeserializeObject<VimeoRootObject>(Q);
			}
			catch (Exception e)
			{
				YK.V(e);
			}
			return null;
		}

		/// <summary>
		/// Returns an empty list rather than null when the reply or its data is missing, so the
		/// source always receives a list.
		/// </summary>
		List<ILN> ToVideoList(Type a, VimeoRootObject N)
		{
			if (N == null || N.data == null)
				return new List<ILN>();
			return new List<ILN>(N.data.Select(video=>(ILN)new VMVideo(video)));
		}

		enum RequestKind
		{
			Channel = 0,
			Video = 1
		}
	}
}

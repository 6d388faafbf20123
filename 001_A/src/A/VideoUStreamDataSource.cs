/*
 * Turns an application item's Url into a UStream request URL that carries an API key, wraps it in
 * a cached GenericDataSource, and parses the XML reply into videos. The constructor reads the key
 * from the ApiKey value of a child of the app's visual root. If that lookup fails, it logs a
 * message and uses a placeholder key. BuildRequestUrl rewrites channel URLs and then injects or
 * replaces the key. CreateRequest attaches ParseStreams and GetDataList as the parse steps.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Xml.Linq;

	using Newtonsoft.Json;

	using Pelvedor;
	using Android.Views;
	using System.IO;
	using Android.Provider;

	[DataConnector("VideoNew", 4, "UStream")]
	internal sealed class VideoUStreamDataSource : YPL<Pelvedor.IDataSource>
	{

		string devKey;
		/// <summary>
		/// Static, so this one cache is shared by every instance, and its file lives under the
		/// current cache base directory.
		/// </summary>
		static readonly HTL<string, string> Cache = new HTL<string, string>(string.Empty, new global::Pelvedor.DynamicConvertorDelegate<string, string>(NEWSDataConnector.Process), null, System.IO.Path.Combine(CacheObj.Current.BaseDir, "intruction.txt"));

		internal string DevKey
		{
			get { return this.devKey; }
			set { this.devKey = value; }
		}

		public VideoUStreamDataSource()
		{
			Pelvedor.ApplicationItem element = null;
			bool isException = false;

			this.DevKey = string.Empty;
			//try find ustream association
			try
			{
				element = UBL.MitaDex.QN.VisualRoot.Children.FirstOrDefault(g => g.Widget == OJK.N(10699));
				if (element == null || string.IsNullOrEmpty(element["ApiKey"]))
					isException = true;
				else
					this.DevKey = global::MitaDex.Global.DBString(element["ApiKey"]).Trim();
			}
			catch { isException = true; }
			// The placeholder is used only when the lookup failed or threw and no key was read.
			if (string.IsNullOrEmpty(this.DevKey) && isException)
			{
				YK.QL("There is no API KEY for UStream defined for the app (United Streaming's Content Delivery Network).");
				this.DevKey = "YOUR_USTREAM_API_KEY";
			}
		}

		protected override string CKN(Pelvedor.ApplicationItem Q) { return Q["Title"]; }

		protected override Pelvedor.IDataSource RKN(Pelvedor.ApplicationItem Q) { return this.CreateRequest(this.BuildRequestUrl(Q["Url"])); }

		string BuildRequestUrl(string Q)
		{
			// Returns null for an item without a Url, and CreateRequest passes that null on as a
			// null source.
			if (string.IsNullOrEmpty(Q))
				return null;

			//cast url
			if (Q.StartsWith("ustream.tv/channel/"))
				Q = "http://www." + Q;

			Q = Regex.Replace(Q, @"(.*)/channel/(id\/|)(\d{1,})", @"$1/upcoming-session/$3");

			string urlConcatinationToken = string.Format("key={0}", this.DevKey);

			//Inject KEY into HTTP request
			if (Q.IndexOf("key=YOUR_USTREAM_API_KEY", System.StringComparison.OrdinalIgnoreCase) < 0)
			{

				// A URL with no query gets ?key=K appended. Otherwise the key goes first in the
				// existing query, so a.com/x?y=1 becomes a.com/x?key=K&y=1.
				int indexOfQuestionMark = Q.IndexOf('?');

				//if question mark does not exists, no GET Parameters available
				if (indexOfQuestionMark < 0)
				{
					Q = Q + "?" + urlConcatinationToken;
				}
				else
				{
					//add parameter
					Q = Q.Insert(indexOfQuestionMark + 1, urlConcatinationToken + "&");
				}
			}
			//key is already set within the url and has to be replaced by the association
			else
				Q = Regex.Replace(Q, @"key=YOUR_USTREAM_API_KEY", string.Format("key={0}", this.DevKey));

			return Q;
		}

		Pelvedor.IDataSource CreateRequest(string Q)
		{
			if (string.IsNullOrEmpty(Q))
				return null;
			// The URL's hash code is used both as the request id and as the cache file prefix, so
			// equal URLs map to the same cached file.
			return new GenericDataSource<ParsedList<Pelvedor.IVideo>, string, string>(Cache, new Pelvedor.InternalDataRequest(Q.GetHashCode().ToString(), Q, string.Format(Q.GetHashCode().ToString() + "-j.dat"), "intruction.txt"))
			{
				ParseHandler = this.ParseStreams,
				ParseDataAsListDelegate = this.GetDataList<Pelvedor.IVideo>
			};
		}

		/// <summary>
		/// Returns the list held in the parse result, or null when parsing produced nothing.
		/// </summary>
		List<Q> GetDataList<Q>(Type a, ParsedList<Q> N)
		{
			if (N == null)
				return null;
			return N.Data;
		}

		/// <summary>
		/// Empty input, or input that VZL.Q turns into null, yields null. Otherwise each stream
		/// element found under streams elements becomes a USVideo. If there are no stream elements,
		/// each streams element itself becomes one USVideo.
		/// </summary>
		ParsedList<Pelvedor.IVideo> ParseStreams(string Q)
		{
			if (!string.IsNullOrEmpty(Q))
			{
				XElement element = VZL.Q(Q);
				if (element == null)
					return null;
				var children = element.DescendantsAndSelf("streams");
				if (children == null)
					return null;
				var stream = children.Elements(XName.Get("stream")).ToList();

				return new ParsedList<Pelvedor.IVideo>()
				{
					Data = (
						from item in ((stream.Count < 1 ? children.ToList() : stream))
						select (Pelvedor.IVideo)new USVideo(item)
					).ToList()
				};
			}
			return null;
		}
	}
}

/*
 * Builds feeds of Pelvedor.USVideo entries from an item's URL. The constructor resolves DevKey
 * once per instance. CleanUrl normalizes the URL and puts DevKey into its query. GetFeed wraps the
 * result in an MMI backed by the static feedCache. ParseResponseAsList turns the XML reply into an
 * OIK list.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Xml.Linq;

	[RK("VideoNew", 4, "UStream")]
	internal sealed class VQK : SPI<BGI> {
		/// <summary>
		/// b marks a missing settings item, an empty value or an exception. The fallback key is
		/// used only when b is set and DevKey is empty; an SK.aen result that trims to empty leaves
		/// DevKey empty.
		/// </summary>
		public VQK() {
			DPI settings = null;
			bool b = false;
			this.DevKey = string.Empty;
			try {
				settings = Enumerable.FirstOrDefault<DPI>(QGI.MitaDex.VI.VisualRoot.Children, c => c.Widget == AUI.O);
				if (settings == null || string.IsNullOrEmpty(settings[MBZ.I(186927)])) {
					b = true;
				} else {
					this.DevKey = SK.aen(settings[MBZ.I(186927)]).Trim();
				}
			} catch {
				b = true;
			}
			if (string.IsNullOrEmpty(this.DevKey) && b) {
				CZ.QI(MBZ.I(186954));
				this.DevKey = MBZ.I(187031);
			}
		}

		internal string DevKey { get; set; }

		/// <summary>
		/// Static and shared by all instances; its path sits under AHI.Current.BaseDir.
		/// </summary>
		private static readonly INI<string, string> feedCache = new INI<string, string>(string.Empty, new YEI<string, string>(ZNI.Q), (HEI<string, string>) null, Path.Combine(AHI.Current.BaseDir, MBZ.I(186872)));

		protected override string YZK(DPI item) {
			return item[MBZ.I(121061)];
		}

		protected override BGI HZK(DPI item) {
			return GetFeed(CleanUrl(item[MBZ.I(29993)]));
		}

		/// <summary>
		/// Null or empty input gives null, and GetFeed then returns null too.
		/// </summary>
		private String CleanUrl(String url) {
			if ((!(String.IsNullOrEmpty(url)))) {
				if (url.StartsWith(MBZ.I(99287))) {
					url = (MBZ.I(180997) + url);
				}
				url = Regex.Replace(url, MBZ.I(186761), MBZ.I(186796));
				String key = String.Format(MBZ.I(186827), DevKey);
				// Without the marker, the key goes in just after the first '?', or is appended
				// with a separator when there is no query. With the marker, the regex rewrites the
				// existing occurrence instead.
				if ((url.IndexOf(MBZ.I(186844), StringComparison.OrdinalIgnoreCase) < 0)) {
					Int32 queryIndex = url.IndexOf('?');
					if ((queryIndex < 0)) {
						url = (url + (MBZ.I(10653) + key));
					} else {
						// The key goes in front of the existing parameters, so "x?a=1" becomes
						// "x?{key}&a=1".
						url = url.Insert(queryIndex + 1, key + "&");
					}

				} else {
					url = Regex.Replace(url, MBZ.I(186853), String.Format(MBZ.I(186827), DevKey));
				}

				return url;
			}

			return null;
		}

		private BGI GetFeed(String url) {
			if (String.IsNullOrEmpty(url)) {
				return null;
			}

			// The URL's hash code text serves both as the request id and as the prefix of its
			// name.
			return new MMI<OIK<BIK>, string, string>(feedCache, new ANI(url.GetHashCode().ToString(), url, string.Format(url.GetHashCode().ToString() + MBZ.I(107798)), MBZ.I(186872))) {
				ParseHandler = this.ParseResponseAsList,
				ParseDataAsListDelegate = this.ParseDataAsList<BIK>
			};
		}

		/// <summary>
		/// A null container gives null, not an empty list.
		/// </summary>
		private List<T> ParseDataAsList<T>(Type t, OIK<T> a) {
			return a?.Data;
		}

		/// <summary>
		/// Returns null for empty input or when QYI.Q cannot parse it. When no child elements of
		/// the inner name exist, each matched element itself becomes a video.
		/// </summary>
		private OIK<BIK> ParseResponseAsList(string json) {
			if ((!string.IsNullOrEmpty(json))) {
				XElement xelM;
				if ((xelM = QYI.Q(json)) == null) return null;
				IEnumerable<XElement> e;
				if ((e = xelM.DescendantsAndSelf(MBZ.I(186901))) != null) {
					List<XElement> l1 = Enumerable.ToList(e.Elements(XName.Get(MBZ.I(186916))));
					return new OIK<BIK>() {
						Data = Enumerable.Select<NI<XElement, BIK>, BIK>(Enumerable.Select<XElement, NI<XElement, BIK>>(l1.Count < 1 ? Enumerable.ToList(e) : l1, x => new NI<XElement, BIK>(x, new Pelvedor.USVideo(x))), p => p.video).ToList()
					};
				}

			}

			return null;
		}
	}
}

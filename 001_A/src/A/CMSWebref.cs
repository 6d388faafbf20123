/*
 * Turns feed data into HTML for display on Android. GVL reads one RSS item element into fields and
 * hands them out as a CMSListContent tagged with the kind "RSS". FQN's Q reads that kind back from
 * the content to choose how to render it. Rendering strips some fixed image paragraphs and filters
 * the markup through N. It then either sends a wrapped HTML document at once or asks the caller's
 * UVL callback to load images, rebuilding the HTML as they arrive. Every result leaves through
 * htmlComplete, which may run more than once for one item.
 */
namespace A
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

using Android.Content;
using Android.Graphics;
using Android.Widget;
using ZXing.Mobile;
using Pelvedor;
using Pelvedor.DataModel;

sealed class GVL : EVL {
	/// <summary>
	/// Matches on local name only, so a namespaced child is found too. Returns null for a null
	/// parent or one with no child elements, and the first match when names repeat.
	/// </summary>
	static XElement FindElement(XElement parent, string name) {
		// Check for Xml value
		if(parent == null || parent.Elements().Count() == 0) {
			return null;
		}
		// Get XML element
		System.Xml.Linq.XElement e = parent.Elements().FirstOrDefault(element => element.Name.LocalName == name);
		return e;
	}
	Guid id; public Guid W { get { return id; } }
	string title; public string O => title;
	string image; public string Image => image;
	string description; public string Description => description;
	Nullable<DateTime> publishDate; public Nullable<DateTime> Z => publishDate;
	string url; public string G => url;
	string extra; public string U => extra;
	private string GetElementValue(XElement parent, string name, string defaultValue = "") {
		XElement element = FindElement(parent, name);
		// Check for existence
		return element != null ? element.Value : defaultValue;
	}
	public GVL(XElement item) : base() {
		id = Guid.NewGuid();
		// Properties
		title = GetElementValue(item, "title", "");
		description = GetElementValue(item, "description", "");
		// When the item has no description, the text of a child of the georss point element,
		// chosen by the OJK.N name, is used instead.
		if(string.IsNullOrEmpty(description)) {
			XNamespace georss = "http://www.georss.org/georss";
			var points = item.Elements(georss + "point");
			if(points != null) {
				XElement value = points.Elements().FirstOrDefault(element => element.Name.LocalName == OJK.N(17463));
				if(value != null) {
					description = value.Value;
				}
			}
		}
		var enclosure = FindElement(item, "enclosure");
		url = enclosure == null ? string.Empty : EZL.N(enclosure, "url", "");
		publishDate = BN.aex(GetElementValue(item, "pubDate", ""));
		// A parse that yields DateTime.MinValue is treated as no date, so Z is either null or a
		// real timestamp.
		if(publishDate.HasValue && publishDate.Value == DateTime.MinValue) {
			publishDate = null;
		}
	}
	/// <summary>
	/// The OJK.N(15063) entry set to "RSS" is the value FQN.Q reads back to take its plain wrapping
	/// path.
	/// </summary>
	public CMSListContent R(string source) {
		var content = new CMSListContent {
			[OJK.N(15063)] = "RSS",
			Id = id,
			Name = title,
			ImageId = image,
			PublishDateTime = publishDate,
			Url = url,
			Description = description
		};
		return content;
	}

}

sealed class FQN {
	/// <summary>
	/// Matches an opening iframe or img tag up to its src attribute. Because .NET numbers unnamed
	/// groups before named ones, Groups[1] is the unnamed group holding the whole src=... text,
	/// while Tag and Value are reached by name.
	/// </summary>
	private const string MediaTagPattern = @"<(?'Tag'iframe|img)\s+.*?(src=(?'Value'[^\""\']*?|'.*?'|"".*?""))>";
	private const string HtmlDocumentFormat = @"<html style=""max-width: 99.5%;""><body style=""max-width:99.5%; width:99.5%;""><div align=""center"">{0}</div></body></html>";

	/// <summary>
	/// Caps sizes in one fragment, checking only the first match of each pattern, and only after
	/// LSL.J succeeds on the digits. If that width is above 310 (pt or px), every match is
	/// rewritten to 310pt; for example, width: 400px becomes &lt;br style="width:310pt;"&gt;, while
	/// 200px is left as is. Heights above 170 are handled the same way.
	/// </summary>
	private static string Q(string html) {
		PEL.Q("HTML: {0}", html);
		string widthPattern = @"<br\sstyle=.*?width:\s*?((?'Width'[0-9]*)(pt|px)).*?>";
		int maxWidth = 310;
		string heightPattern = @"style=.*?height:\s*?((?'Height'[0-9]*)(pt|px)).*?";
		int maxHeight = 170;
		Match m = Regex.Match(html, widthPattern, RegexOptions.IgnoreCase);
		if(m.Success) {
			string s = m.Groups["Width"].Value;
			if(!string.IsNullOrEmpty(s)) {
				int j;
				if(LSL.J(s, out s) && int.TryParse(s, out j) && j > maxWidth) {
					html = Regex.Replace(html, widthPattern, @"<br style=""width:" + maxWidth.ToString() + @"pt;"">");
				}
			}
		}
		m = Regex.Match(html, heightPattern, RegexOptions.IgnoreCase);
		if(m.Success) {
			string s = m.Groups["Height"].Value;
			if(!string.IsNullOrEmpty(s)) {
				int j;
				if(LSL.J(s, out s) && int.TryParse(s, out j) && j > maxHeight) {
					html = Regex.Replace(html, heightPattern, @"<br style=""height:" + maxHeight.ToString() + @"pt;"">");
				}
			}
		}
		html = html.Replace("<span style=\"font-size: 12pt;\">", "<span style=\"font-size: 1.6em; color: #333333;\">");
		return html;
	}
	/// <summary>
	/// Drops tags whose width and height both parse to 0..5. For example, width="1" height="1" is
	/// dropped, while width="600", a missing attribute or a non-number keeps the tag. Sources
	/// starting with // are added twice: once with http: prepended and once as found.
	/// </summary>
	public static List<string> arh(string html) {
		List<string> sources = new List<string>();
		if(string.IsNullOrEmpty(html)) {
			return sources;
		}

		var matches = Regex.Matches(html, MediaTagPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		foreach(Match match in matches) {
			if(match.Success) {
				if(match.Groups.Count >= 2) {
					int width = -1;
					int height = -1;
					Match nextMatch = Regex.Match(match.Groups[0].Value, @"width=\""(?'Width'.*?)\""", RegexOptions.IgnoreCase);
					if(nextMatch.Success) {
						if(!string.IsNullOrEmpty(nextMatch.Groups["Width"].Value)) {
							if(!int.TryParse(nextMatch.Groups["Width"].Value, out width)) {
								width = -1;
							}
						}
					}
					nextMatch = Regex.Match(match.Groups[0].Value, @"height=\""(?'Height'.*?)\""", RegexOptions.IgnoreCase);
					if(nextMatch.Success) {
						if(!string.IsNullOrEmpty(nextMatch.Groups["Height"].Value)) {
							if(!int.TryParse(nextMatch.Groups["Height"].Value, out height)) {
								height = -1;
							}
						}
					}
					if(height < 0 || height > 5 || width < 0 || width > 5) {
						var source = match.Groups[1].Value;
						if(source.StartsWith("//")) {
							sources.Add("http:" + source);
						}
						sources.Add(source);
					}
				}
			}
		}
		return sources;
	}

	public static string Q(string html, string link) {
		// A fixed feed-proxy prefix is removed first. Then each media tag whose group 1 equals
		// link, ignoring case, is deleted.
		html = Regex.Replace(html.Replace("http://feedproxy.google.com/~r/", ""), MediaTagPattern, (Match match) =>
			string.Equals(link, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase) ? string.Empty : match.Value);
		return html;
	}
	/// <summary>
	/// Of the fragments matched by the OJK.N(180431) pattern, those with an img, iframe or link go
	/// through the size-capping Q and the rest are deleted. Matches come from the original text,
	/// and Replace changes every copy of a fragment.
	/// </summary>
	public static string N(string html) {
		if(string.IsNullOrEmpty(html)) {
			return html;
		}
		string result = html;
		var enumerator = Regex.Matches(result, OJK.N(180431), RegexOptions.IgnoreCase).GetEnumerator();
		while(enumerator.MoveNext()) {
			Match match = (Match) enumerator.Current;
			if(!match.Success) {
				continue;
			}
			if(match.Groups[0].Value.Contains("<img")
				|| match.Groups[0].Value.Contains("<iframe")
				|| match.Groups[0].Value.Contains("<a href=\"")
				|| match.Groups[0].Value.Contains("<iframe ")
				|| match.Groups[0].Value.Contains("href=\"//")) {
				string s = FQN.Q(match.Groups[0].Value);
				result = result.Replace(match.Groups[0].Value, s);
				continue;
			}
			result = result.Replace(match.Groups[0].Value, string.Empty);
		}
		// Return post html
		return result;
	}
	/// <summary>
	/// With parseArticle false, all img tags are stripped. When it is true, kind "RSS" is wrapped
	/// as is and "HTMLArticle" picks a lead media URL. Any other kind never reaches htmlComplete.
	/// </summary>
	public static void Q(
			global::Pelvedor.CMSListContent item,
			bool parseArticle,
			FQN.UVL requestImage, Action<string> htmlComplete, bool wrapImages = true) {
		PEL.Q("rssItem: {0}", item);
		PEL.Q("request: {0}", requestImage);
		PEL.Q("htmlComplete: {0}", htmlComplete);
		bool handled = false;
		string html = item.Description ?? string.Empty;
		html = Regex.Replace(html, @"<p align=""center""><img src=""(http://(?:www\.)?washingtonpost\.com/.*?);(transfer|rel_nc|show_extended_img)=(?:yes|no|square|top)"".*?></p>", "", RegexOptions.IgnoreCase);
		html = Regex.Replace(html, @"<p>\s*<img\s+src=""(http://feeds\.washingtonpost\.com/av-thumb/\d+)""( width=""\d+"" height=""\d+"" class=""av-vertical""|)\s+/>\s*</p>", "", RegexOptions.IgnoreCase);

		html = FQN.N(html);
		if(parseArticle) {
			string contentKind = BN.aeo(item.GetValue(OJK.N(15063))); // what kind of rssitem is it
			if(contentKind == "RSS") { // RSS
				htmlComplete(string.Format(HtmlDocumentFormat, html));
			} else if(contentKind == "HTMLArticle") { // rssitem in HTML5
				BaseRssItem rssItem = item.GetValue("RSSItem") as BaseRssItem;
				string imageUrl = string.Empty;
				string baseImage = string.Empty;
				MediaKind originalKind = MediaKind.Default;
				// originalKind records what the feed item offered; articleKind is what gets
				// rendered and can be overridden by images found in the content.
				MediaKind articleKind = MediaKind.Default;
				string header = string.Empty;
				if(rssItem.MediaContent != null && !string.IsNullOrEmpty(rssItem.MediaContent.Url) 
					&& rssItem.MediaContent.Medium != "video") {
					baseImage = rssItem.MediaContent.Url;  
					header = string.Format(@"<p align=""center""><img src=""{0}""></p>", baseImage);
				}
				if(!string.IsNullOrEmpty(rssItem.Image)) {
					articleKind = originalKind = MediaKind.Image;
					imageUrl = rssItem.Image;
				}
				else if(rssItem.Enclosure != null && !string.IsNullOrEmpty(rssItem.Enclosure.URL)
					&& rssItem.Enclosure.Type != null && rssItem.Enclosure.Type.ToLowerInvariant().Contains("video")) {
					articleKind = originalKind = MediaKind.Video;
					imageUrl = rssItem.Enclosure.URL;
				} 
				else if (string.IsNullOrEmpty(rssItem.Image) && rssItem.Enclosure == null)
				{
					articleKind = MediaKind.None;
				}
				if (string.Equals(imageUrl, baseImage)) {
					header = string.Empty;
				}
				List<string> images = FQN.arh(html);
				// With exactly one content image, that image becomes the lead, marked Video, when
				// it is from the fixed host or differs from imageUrl after one path segment is
				// removed; && binds before ||. In every other case with images, articleKind
				// becomes None and the content images are loaded in place.
				if(images.Count() >= 1) {
					if(images.Count() == 1 && !string.IsNullOrEmpty(images.FirstOrDefault())) {
						if(images.FirstOrDefault().Contains("washingtonpost.com")
							|| !string.IsNullOrEmpty(imageUrl) && images.FirstOrDefault() != imageUrl.Replace("/ref=rss_beautyandfashion/", "/")) {
							articleKind = MediaKind.Video;
							imageUrl = images.FirstOrDefault();
						} else
							articleKind = MediaKind.None; // use the one in the content
					} else
						articleKind = MediaKind.None; // use the one in the content
				}

				Action<string, string> onImageLoaded = (url, replacement) => {
					handled = true;
					if(!wrapImages) {
						htmlComplete(string.Format(OJK.N(568515), replacement, html, header));
					} else {
						htmlComplete(string.Format(OJK.N(568735), replacement, html, imageUrl, header));
					}
				};
				// Unlike onImageLoaded, this only rewrites html, so it matters only if it runs
				// before the None branch sends its output.
				Action<string, string> onEnclosureLoaded = (url, replacement) => {
					handled = true;
					if(!wrapImages) {
						html = string.Format(OJK.N(568515), replacement, html, header);
					} else {
						html = string.Format(OJK.N(568735), replacement, html, url, header);
					}
				};

				switch(articleKind) {
					case MediaKind.Image:
					case MediaKind.Video:
						if(!string.IsNullOrEmpty(imageUrl)) {
							if(html.IndexOf(imageUrl, StringComparison.OrdinalIgnoreCase) < 0) {
								requestImage(imageUrl, onImageLoaded);
							}
						}
						// handled is true here only when requestImage called back before
						// returning. Otherwise the plain document goes out now, and the callback
						// may send a second one later.
						if(!handled) {
							htmlComplete(string.Format(HtmlDocumentFormat, html));
						}
						break;
					case MediaKind.None:
						{
							// pending starts at 1 as this method's own hold, so callbacks firing
							// inside the loop cannot reach zero early. For example, two tags with
							// deferred callbacks give pending 3. The final decrement leaves 2, so
							// a copy without img tags is sent. The last callback then brings
							// pending to 0 and sends the full HTML.
							int pending = 1;
							string enclosureImage = string.Empty;
							if(originalKind == MediaKind.Image) {
								enclosureImage = rssItem.Image;
							}
							else if(originalKind == MediaKind.Video) {
								enclosureImage = rssItem.Enclosure.URL;
							}
							foreach(Match match in Regex.Matches(html, MediaTagPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline)) {
								if(match.Success && match.Groups.Count >= 2 && !string.IsNullOrEmpty(match.Groups[1].Value)) {
									imageUrl = match.Groups[1].Value;
									string tag = match.Groups[0].Value;

									if(!string.IsNullOrEmpty(imageUrl)) {
										pending++;
										// An enclosure image already present in the content,
										// directly or after the NDL transforms, is not requested a
										// second time.
										if(!string.IsNullOrEmpty(enclosureImage) && (imageUrl == enclosureImage
												|| imageUrl == NDL.J(NDL.I(enclosureImage.Replace("/ref=rss_beautyandfashion/", "/")))))
											enclosureImage = string.Empty;

										requestImage(imageUrl, (url, replacement) => {
											if(wrapImages) {
												html = html.Replace(tag, string.Format(OJK.N(568991), url, replacement));
											} else {
												html = html.Replace(url, replacement);
											}
											html = string.Format(@"{0}<p style=""text-align: center;""><img src=""{1}""></p>", header, html);
											if(--pending == 0) {
												htmlComplete(string.Format(HtmlDocumentFormat, html));
											}
										});
									}
								}
							}
							if(!string.IsNullOrEmpty(enclosureImage)) {
								requestImage(enclosureImage, onEnclosureLoaded);
							}
							if(--pending <= 0) {
								htmlComplete(string.Format(HtmlDocumentFormat, html));
							} else
								htmlComplete(string.Format(HtmlDocumentFormat, Regex.Replace(html, "<img.*?/?>", "", RegexOptions.IgnoreCase)));
							break;
						}
					case MediaKind.Default:
					default:
						htmlComplete(string.Format(HtmlDocumentFormat, html));
						break;
				}
			}
		}
		else {
			html = Regex.Replace(html, "<img.*?/?>", "", RegexOptions.IgnoreCase);
			htmlComplete(string.Format(HtmlDocumentFormat, html));
		}
	}

	/// <summary>
	/// Default renders the HTML unchanged; None uses the images inside the content.
	/// </summary>
	internal enum MediaKind {
		Default,
		Image,
		Video,
		None
	}

	/// <summary>
	/// requestImage loads url and calls onDone with a url and its replacement markup, either at
	/// once or later.
	/// </summary>
	internal delegate void UVL(string url, System.Action<string, string>onDone);

	public static string N(string baseUrl, string relativeUrl) {
		if(string.IsNullOrEmpty(baseUrl)) {
			return string.Empty;
		}
		if(string.IsNullOrEmpty(relativeUrl)) {
			return baseUrl;
		}
		string absoluteUrl = string.Empty;
		Uri relativeUri;
		if(!Uri.TryCreate(relativeUrl, UriKind.Relative, out relativeUri)) {
			return relativeUrl;
		}
		try {
			absoluteUrl = new Uri(new Uri(baseUrl), relativeUrl).ToString();
		}
		catch(Exception ex) {
			UBL.MitaDex.YK.QL(@"Relative URL, Absolute URL, REQUEST: {0}, PUBLICATIONURL: {1}, RELATIVE: {2}", ex.Message, baseUrl, relativeUrl);
		}
		if(!string.IsNullOrEmpty(absoluteUrl)) {
			return absoluteUrl;
		}
		return relativeUrl;
	}
}

}

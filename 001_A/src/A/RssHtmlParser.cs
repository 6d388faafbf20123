/*
 * Prepares RSS item HTML for display and hands the finished markup to a callback. It strips and
 * filters tags, caps image sizes, lists inline image URLs and combines relative URLs. CleanHtml
 * keeps only tags that contain one of five markers, and it passes each kept tag through
 * ResizeImageTag. BuildContent runs CleanHtml first, then picks a thumbnail from the item's Image,
 * its Enclosure or the description's own images. Images are resolved through the caller's
 * ImageResolver, whose callback may run before or after the call returns. BuildContent copes with
 * both through a handled flag and a pending counter, so onContent may be called twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// Rss html parser.
	/// </summary>
	internal sealed class RssHtmlParser
	{
		public RssHtmlParser ()
		{
			;
		}

		/// <summary>
		/// Caps the width at 310 and the height at 170, each on its own, so a 600 by 400 tag
		/// becomes 310 by 170 and the aspect ratio is not kept. Values at or under a limit, or
		/// values that do not parse, leave that part of the tag as it is.
		/// </summary>
		private static string ResizeImageTag(string tag)
		{
			Pelvedor.Guard.NotNull (KOZ.Z (232226), tag);
			var widthPattern = KOZ.Z (568457);
			var heightPattern = KOZ.Z (568520);
			var maxWidth = 310;
			var maxHeight = 170;
			var match = Regex.Match (tag, widthPattern, RegexOptions.IgnoreCase);
			if (match.Success) {
				var width = match.Groups [KOZ.Z (138022)].Value;
				if (!String.IsNullOrEmpty (width)) {
					// TryGetNumbersFromString may rewrite the captured value before parsing; the tag is capped only
					// when the result parses as an int above the limit.
					if (global::Pelvedor.Validation.TryGetNumbersFromString (width, out width)) {
						var wi = 0;
						if (int.TryParse (width, out wi) && wi > maxWidth) {
							tag = Regex.Replace (tag, widthPattern, KOZ.Z (568587) + maxWidth.ToString () + KOZ.Z (163070));
						}
					}
				}
			}
			match = Regex.Match (tag, heightPattern, RegexOptions.IgnoreCase);
			if (match.Success) {
				var height = match.Groups [KOZ.Z (85266)].Value;
				if (!String.IsNullOrEmpty (height)) {
					if (global::Pelvedor.Validation.TryGetNumbersFromString (height, out height)) {
						var he = 0;
						if (int.TryParse (height, out he) && he > maxHeight) {
							tag = Regex.Replace (tag, heightPattern, KOZ.Z (568602) + maxHeight.ToString () + KOZ.Z (163070));
						}
					}
				}
			}
			// This substitution runs on every tag, whether or not a size was changed.
			tag = tag.Replace (KOZ.Z (568619), KOZ.Z(568634));
			return tag;
		}

		/// <summary>
		/// Collects group 1 of each image-tag match. A tag is skipped only when its width and its
		/// height both parse to values from 0 to 5. A missing or unparsable size stays -1 and keeps
		/// the tag: width 1 with height 1 is dropped, but width 1 with no height is kept.
		/// </summary>
		public static List<String> ExtractImageUrls(string html)
		{
			var urls = new List<String> ();
			if (String.IsNullOrEmpty (html)) {
				return urls;
			}
			MatchCollection matches = Regex.Matches (html, KOZ.Z (568659), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
			foreach (Match m in matches) {
				if (m.Success) {
					if (m.Groups.Count >= 2) {
						var w = -1;
						var h = -1;
						var wh = Regex.Match (m.Groups [0].Value, KOZ.Z (568716), RegexOptions.IgnoreCase);
						if (wh.Success) {
							if (!String.IsNullOrEmpty (wh.Groups [1].Value)) {
								if (!int.TryParse (wh.Groups [1].Value, out w)) {
									w = -1;
								}
							}
						}
						wh = Regex.Match (m.Groups [0].Value, KOZ.Z (568761), RegexOptions.IgnoreCase);
						if (wh.Success) {
							if (!String.IsNullOrEmpty (wh.Groups [1].Value)) {
								if (!int.TryParse (wh.Groups [1].Value, out h)) {
									h = -1;
								}
							}
						}
						if (h < 0 || h > 5 || w < 0 || w > 5) {
							var url = m.Groups [1].Value;
							// URLs that start with KOZ.Z(246936) are added twice, first with the
							// KOZ.Z(568808) prefix and then as found. Callers may therefore see
							// more entries than there are tags.
							if (url.StartsWith (KOZ.Z (246936))) {
								urls.Add (KOZ.Z (568808) + url);
							}
							urls.Add (url);
						}
					}
				}
			}
			return urls;
		}

		public static string RemoveImage(string html, string imageUrl)
		{
			// The KOZ.Z(568819) substitution is applied to the whole html first. Then every image
			// tag whose group 1 equals imageUrl, ignoring case, is removed, and all other tags are
			// returned unchanged.
			html = Regex.Replace (
				html.Replace (KOZ.Z(568819), KOZ.Z(568830)),
				KOZ.Z (568659),
				(Match m) => {
				if (String.Compare (imageUrl, m.Groups [1].Value, StringComparison.OrdinalIgnoreCase) == 0) {
					return String.Empty;
				}
				return m.Value;
			});
			return html;
		}

		public static string CleanHtml(string html)
		{
			if (String.IsNullOrEmpty (html)) {
				return html;
			}
			var str = html;
			// Matches come from the original input while str is rewritten. A matched tag that
			// contains any of the five markers is swapped for its resized form, and any other
			// match is deleted. Replace acts on every identical copy at once.
			foreach (Match mt in Regex.Matches (str, KOZ.Z (568841), RegexOptions.IgnoreCase)) {
				if (mt.Success) {
					if (mt.Groups [0].Value.Contains (KOZ.Z(568910)) 
						|| mt.Groups [0].Value.Contains (KOZ.Z(568935))
						|| mt.Groups [0].Value.Contains (KOZ.Z(568956))
						|| mt.Groups [0].Value.Contains (KOZ.Z(568973))
						|| mt.Groups [0].Value.Contains (KOZ.Z(568996)) ) {
						var newtag = RssHtmlParser.ResizeImageTag (mt.Groups [0].Value);
						str = str.Replace (mt.Groups [0].Value, newtag);
					} else {
						str = str.Replace (mt.Groups [0].Value, String.Empty);
					}
				}
			}
			return str;
		}

		/// <summary>
		/// Image and Enclosure tell where the thumbnail came from. BuildContent also uses Enclosure
		/// for a thumbnail taken from the description. Unknown means every inline image must be
		/// resolved, and None means no choice was made.
		/// </summary>
		internal enum ImageSource
		{
			None = 0,
			Image = 1,
			Enclosure = 2,
			Unknown = 3,
		}

		/// <summary>
		/// Receives an image URL and calls onDone with the source URL and its resolved form, either
		/// before returning or later.
		/// </summary>
		internal delegate void ImageResolver(string url, Action<string, string> onDone);

		public static void BuildContent(Pelvedor.CMSListContent item, bool processMedia, ImageResolver resolveImage, Action<string> onContent, bool replaceImageTags = true)
		{
			Pelvedor.Guard.NotNull (KOZ.Z(569025), item);
			Pelvedor.Guard.NotNull (KOZ.Z(569048), resolveImage);
			Pelvedor.Guard.NotNull (KOZ.Z(569077), onContent);

			var handled = false;

			// Every branch below works on this description, after two patterns are stripped and
			// CleanHtml is applied.
			var description = item.Description ?? String.Empty;
			description = Regex.Replace(description, KOZ.Z(569094), "", RegexOptions.IgnoreCase);
			description = Regex.Replace(description, KOZ.Z(569163), "", RegexOptions.IgnoreCase);
			description = RssHtmlParser.CleanHtml(description);

			// With processMedia set, content is produced only for the two media types checked
			// here. Any other value leads to no onContent call.
			if (processMedia) {
				var mediaType = global::MitaDex.Global.DBString(item.GetValue(KOZ.Z(82667)));
				if (mediaType == KOZ.Z(568350)) {
					onContent (String.Format (KOZ.Z(569202), description));
				} else if (mediaType == KOZ.Z(501817)) {
					var dbItem = item.GetValue (KOZ.Z(501824)) as Pelvedor.BaseRssItem;
					var thumb = String.Empty;
					var url = String.Empty;
					var determinePreferredImageSource = ImageSource.None;
					var determinePreferredImageGroup = ImageSource.None;
					var mediaLink = String.Empty;
					if (dbItem.MediaContent != null) {
						if (!String.IsNullOrEmpty (dbItem.MediaContent.Url)) {
							if (dbItem.MediaContent.Medium != KOZ.Z(86026)) {
								url = dbItem.MediaContent.Url;
								mediaLink = String.Format (KOZ.Z(569265), url);
							}
						}
					}
					// Image wins over Enclosure, and an enclosure counts only when its type
					// contains KOZ.Z(86026). determinePreferredImageGroup keeps this first choice,
					// while determinePreferredImageSource may change below.
					if (!String.IsNullOrEmpty (dbItem.Image)) {
						determinePreferredImageGroup = determinePreferredImageSource = ImageSource.Image;
						thumb = dbItem.Image;
					} else if (dbItem.Enclosure != null) {
						if (!String.IsNullOrEmpty (dbItem.Enclosure.URL)) {
							if (dbItem.Enclosure.Type != null) {
								if (dbItem.Enclosure.Type.ToLowerInvariant ().Contains (KOZ.Z(86026))) {
									determinePreferredImageGroup = determinePreferredImageSource = ImageSource.Enclosure;
									thumb = dbItem.Enclosure.URL;
								}
							}
						} 
					}

					if (String.IsNullOrEmpty (dbItem.Image) && dbItem.Enclosure == null) {
						determinePreferredImageSource = ImageSource.Unknown;
					}

					// When the thumbnail and the media content share a URL, the link is dropped so
					// the same resource does not appear twice.
					if (String.Equals (thumb, url)) {
						mediaLink = String.Empty;
					}

					// A single description image replaces the thumbnail when it contains
					// KOZ.Z(569507), or when it differs from the thumbnail after the KOZ.Z(264252)
					// replacement. Otherwise, or when there are two or more images, the source
					// becomes Unknown. With no images, the earlier choice stands.
					var grArray = ExtractImageUrls (description);
					if (grArray.Count () >= 1) {
						if (grArray.Count () == 1) {
							if (!String.IsNullOrEmpty (grArray.FirstOrDefault ())) {
								if (grArray.FirstOrDefault ().Contains (KOZ.Z(569507))) {
									determinePreferredImageSource = ImageSource.Enclosure; // description
									thumb = grArray.FirstOrDefault ();
								} else if (!String.IsNullOrEmpty (thumb) && grArray.FirstOrDefault () != thumb.Replace (KOZ.Z(264252), KOZ.Z(140559))) {
									determinePreferredImageSource = ImageSource.Enclosure; // description
									thumb = grArray.FirstOrDefault ();
								} else {
									determinePreferredImageSource = ImageSource.Unknown;
								}
							} else {
								determinePreferredImageSource = ImageSource.Unknown;
							}
						} else {
							determinePreferredImageSource = ImageSource.Unknown;
						}
					}
					switch (determinePreferredImageSource) {
					case ImageSource.Enclosure:
					case ImageSource.Image:
						// The thumbnail is resolved only if the description does not already
						// contain it, ignoring case.
						if (!String.IsNullOrEmpty (thumb) && description.IndexOf (thumb, StringComparison.OrdinalIgnoreCase) < 0) {
							resolveImage (thumb, (String source, String resolved) => {
								handled = true;
								if (replaceImageTags) {
									onContent (String.Format (KOZ.Z(598720), resolved, description, thumb, mediaLink));
								} else {
									onContent (String.Format (KOZ.Z(598500), resolved, description, mediaLink));
								}
							});
						}

						// If resolveImage calls back before returning, handled is already true and
						// this fallback is skipped. If it calls back later, onContent first gets
						// the plain description and is then called again from the callback.
						if (!handled) {
							onContent (String.Format (KOZ.Z(569202), description));
						}
						break;
					case ImageSource.Unknown:
						{
							// pending starts at 1 as this method's own hold and rises by one for
							// each resolve request, and the decrement after the loop releases that
							// hold. With two inline images resolved synchronously, it goes 1, 2,
							// 1, 2, 1 and reaches 0 only after the loop, so onContent fires once
							// with every image replaced.
							var pending = 1;
							var mediaLinkAdded = false;
							var referenceThumb = String.Empty;
							switch (determinePreferredImageGroup) {
							case ImageSource.Enclosure:
								referenceThumb = dbItem.Enclosure.URL;
								break;
							case ImageSource.Image:
								referenceThumb = dbItem.Image;
								break;
							}

							foreach (Match m in Regex.Matches(description, KOZ.Z(568659), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline) ) {
								if (m.Success) {
									if (m.Groups.Count >= 2) {
										if (!String.IsNullOrEmpty (m.Groups [1].Value)) {
											thumb = m.Groups [1].Value;
											var imageTag = m.Groups [0].Value;
											if (!String.IsNullOrEmpty (thumb)) {
												pending++;
												// An inline image that matches the reference, either
												// directly or after replacement, HTML decoding and
												// tag removal, clears the reference so it is not
												// wrapped in again below.
												if (!String.IsNullOrEmpty (referenceThumb)) {
													if (thumb == referenceThumb || thumb == Pelvedor.DataExtensions.RemoveHtmlTags(Pelvedor.DataExtensions.HtmlDecode(referenceThumb.Replace(KOZ.Z(264252), KOZ.Z(140559))))) {
														// remove reference
														referenceThumb = String.Empty;
													}
												}

												resolveImage (thumb, (String source, String resolved) => {
													if (replaceImageTags) {
														description = description.Replace (imageTag, String.Format (KOZ.Z(598976), source, resolved));
													} else {
														description = description.Replace (source, resolved);
													}
													// The first callback to run wraps the description
													// with mediaLink, so the link is added only once.
													if (!mediaLinkAdded) {
														description = String.Format (KOZ.Z(110078), mediaLink, description);
														mediaLinkAdded = true;
													}
													pending--;
													if (pending == 0) {
														onContent (String.Format (KOZ.Z(569202), description));
													}
												});
											}
										}
									}
								}
							}

							// A reference thumbnail not found inline is resolved too, and it is
							// wrapped around the description with the same formats as the Image
							// and Enclosure case.
							if (!String.IsNullOrEmpty (referenceThumb)) {
								pending++;
								resolveImage (referenceThumb, (String source, String resolved) => {
									handled = true;
									if (replaceImageTags) {
										description = String.Format (KOZ.Z(598720), resolved, description, source, mediaLink);
									} else {
										description = String.Format (KOZ.Z(598500), resolved, description, mediaLink);
									}
									pending--;
									if (pending == 0) {
										onContent (String.Format (KOZ.Z(569202), description));
									}
								});
							}
							pending--;
							// A pending count above 0 means some callbacks are still outstanding.
							// onContent now gets the description with the KOZ.Z(569536) pattern
							// removed, and the callback that brings pending to 0 sends the full
							// result.
							if (pending <= 0) {
								onContent (String.Format (KOZ.Z(569202), description));
							} else {
								onContent (String.Format (KOZ.Z(569202), Regex.Replace(description, KOZ.Z(569536), "", RegexOptions.IgnoreCase)));
							}
						}

						break;
					case ImageSource.None:
					default:
						onContent (String.Format (KOZ.Z(569202), description));
						break;
					}
				}
			} else {
				// Without media processing the KOZ.Z(569536) pattern is always stripped, which
				// matches the interim content of the Unknown case.
				description = Regex.Replace(description, KOZ.Z(569536), "", RegexOptions.IgnoreCase);
				onContent (String.Format(KOZ.Z(569202), description));
			}
		}

		/// <summary>
		/// Returns empty for an empty base and returns the base for an empty url. A url that cannot
		/// be parsed as relative, such as an absolute one, is returned unchanged; any other url is
		/// combined with the base.
		/// </summary>
		public static string ResolveUrl(string baseUrl, string url)
		{
			if (String.IsNullOrEmpty (baseUrl)) {
				return String.Empty;
			}
			if (String.IsNullOrEmpty (url)) {
				return baseUrl;
			}
			string str = String.Empty;
			Uri relativeUri = null;
			var isRelative = Uri.TryCreate (url, UriKind.Relative, out relativeUri);
			if (!isRelative) {
				return url;
			}
			try {
				var baseUri = new Uri (baseUrl);
				var urluri = new Uri (baseUri, url);
				str = urluri.ToString ();
			} catch (Exception ex) {
				// If the base cannot be parsed or combined, the message and both inputs go to
				// PJB.BC, and url is returned as given.
				PJB.BC (KOZ.Z(569591), new object[] { ex.Message, baseUrl, url });
			}
			if (!String.IsNullOrEmpty (str)) {
				return str;
			}
			return url;
		}
	}
}

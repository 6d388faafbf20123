/*
 * Adapts a Pelvedor.CMSListContent entry to Pelvedor.IVideo. It copies fields directly and
 * converts duration, rating and upload date. NIK.ToVideoList creates one per list entry.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	internal sealed class ZIK : Pelvedor.IVideo {
		public ZIK() {
		}

		internal ZIK(Pelvedor.CMSListContent content) {
			this.InternalGuid = content.Id;
			this.PlayerUrl = content.Url;
			// A null name becomes an empty string.
			this.UserName = ((content.Name == null) ? string.Empty : content.Name);
			this.ThumbUri = content.ImageId;
			this.Title = (content[MBZ.I(98787)] as string) ?? string.Empty;
			this.Description = Pelvedor.DataExtensions.RemoveHtmlTags(content.Description);
			this.Order = content.Order;
			// The content field is read as a number of seconds.
			this.Duration = TimeSpan.FromSeconds(global::MitaDex.Global.DBDouble(content[MBZ.I(114565)]));
			this.ApplicationItemId = content.ApplicationItemId;
			this.PublishedAt = content.PublishDateTime;
			DateTime publishedOn = global::MitaDex.Global.DBDateTime(content[MBZ.I(187640)]);
			// DateTime.MinValue means no date, so UploadDate stays empty.
			if ((publishedOn != DateTime.MinValue)) {
				this.UploadDate = Pelvedor.DataExtensions.FormatDateNormal(publishedOn);
			}

			this.Likes = global::MitaDex.Global.DBInt(content[MBZ.I(10770)]);
			double rating = global::MitaDex.Global.DBDouble(content[MBZ.I(187661)]);
			if ((rating > 0d)) {
				// Turns a 0–5 rating into a rounded percentage: 3.33 gives 66.6 + 0.5, truncated
				// to 67. Ratings of 0 or less leave 0.
				this.RatingPercentage = (int) (rating / 5d * 100d + 0.5);
			}

			this.Views = global::MitaDex.Global.DBInt(content[MBZ.I(187694)]);
		}

		public System.Guid InternalGuid {
			get;
			set;
		}

		public string Title {
			get;
			set;
		}

		public string PlayerUrl {
			get;
			set;
		}

		public string PlayListUrl {
			get;
			set;
		}

		public string Content {
			get;
			set;
		}

		public string ThumbUri {
			get;
			set;
		}

		public string UserName {
			get;
			set;
		}

		public string Description {
			get;
			set;
		}

		public System.Collections.Generic.List<string> ThumnbnailUrlCollection {
			get;
			private set;
		}

		public System.Nullable<System.DateTime> PublishedAt {
			get;
			set;
		}

		public int RatingPercentage {
			get;
			set;
		}

		public int Views {
			get;
			set;
		}

		public int Likes {
			get;
			set;
		}

		public int Order {
			get;
			set;
		}

		public System.Nullable<System.Guid> ApplicationItemId {
			get;
			set;
		}

		public int NrOfVideos {
			get;
			set;
		}

		private string uploadDate = string.Empty;
		/// <summary>
		/// A real PublishedAt always wins. The stored value is returned only when PublishedAt is
		/// null or MinValue.
		/// </summary>
		public string UploadDate {
			get {
				if ((this.PublishedAt == null || this.PublishedAt == DateTime.MinValue)) {
					return this.uploadDate;
				} else {
					return Pelvedor.DataExtensions.FormatDateNormal(this.PublishedAt.Value);
				}
			}

			set {
				this.uploadDate = value;
			}
		}

		public string PreviewImageUrl {
			get {
				return this.ThumbUri;
			}
			// Assignments are discarded; the value always comes from ThumbUri.
			set {
			}
		}

		public string LargeImgUri {
			get {
				return null;
			}
		}

		public System.Nullable<System.TimeSpan> Duration {
			get;
			set;
		}

		public int DisLikes {
			get {
				return 0;
			}
		}

		/// <summary>
		/// Zero views give a fixed text. Otherwise the count is formatted for the current culture.
		/// </summary>
		public string FormattedViews() {
			return ((Views == 0) ? MBZ.I(13828) : Views.ToString(MBZ.I(187635), CultureInfo.CurrentCulture));
		}
	}
}

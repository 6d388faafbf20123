/*
 * Holds one video entry for a list. It is filled either through its public setters or from a
 * CMSListContent record, whose fields and named values become a title, dates, counts and a rating
 * percentage. UploadDate prefers the publish time when one is set and otherwise falls back to the
 * stored upload text. LL turns the view count into display text.
 */
namespace A {
	using System;
	using System.Collections.Generic;

	using Pelvedor;

	using Android.Graphics;
	using System.Globalization;
	using Android.Graphics.Drawables.Shapes;

	internal sealed class CMSListVideo : ILN
	{
		Guid internalGuid;
		string title;
		string playerUrl;
		string playListUrl;
		string content;
		string thumbUri;
		string userName;
		string description;
		List<string> thumbnailUrlCollection;
		DateTime? publishedAt;
		int ratingPercentage;
		int views;
		int likes;
		int order;
		Guid? applicationItemId;
		int nrOfVideos;
		TimeSpan? duration;
		string uploadDate = string.Empty;

		public CMSListVideo() { }

		/// <summary>
		/// Copies Q's fields into the entry. A missing Title becomes an empty string, Duration is
		/// read as a number of seconds, and UploadDate is set only when the stored date is not
		/// DateTime.MinValue.
		/// </summary>
		internal CMSListVideo(CMSListContent Q)
		{
			this.InternalGuid = Q.Id;
			this.PlayerUrl = Q.Url;
			this.UserName = (Q.Name ?? string.Empty);
			this.ThumbUri = Q.ImageId;
			this.Title = Q["Title"] as string ?? string.Empty;
			this.Description = DataExtensions.HtmlDecode(Q.Description);
			this.Order = Q.Order;
			this.Duration = TimeSpan.FromSeconds(global::MitaDex.Global.DBDouble(Q["Duration"]));
			this.ApplicationItemId = Q.ApplicationItemId;

			this.PublishedAt = Q.PublishDateTime;

			DateTime date = global::MitaDex.Global.DBDateTime(Q["UploadDate"]);
			if (date != DateTime.MinValue)
				this.UploadDate = DataExtensions.FormatDateNormal(date);

			this.Likes = global::MitaDex.Global.DBInt(Q["Likes"]);

			double ratingDouble = global::MitaDex.Global.DBDouble(Q["Rating"]);
			// The rating is treated as a value out of 5 and rounded to a percentage. For example,
			// 4.3 gives 4.3 / 5 * 100 + 0.5 = 86.5, which the cast turns into 86. Zero or a
			// negative rating leaves RatingPercentage at 0.
			if (ratingDouble > 0)
				this.RatingPercentage = (int)(ratingDouble / 5.0 * 100 + 0.5);
			//no dislikes


			this.Views = global::MitaDex.Global.DBInt(Q["Views"]);
		}

		public Guid InternalGuid { get { return internalGuid; } set { this.internalGuid = value; } }
		public string Title { get { return this.title; } set { this.title = value; } }
		public string PlayerUrl { get { return this.playerUrl; } set { this.playerUrl = value; } }
		public string PlayListUrl { get { return this.playListUrl; } set { this.playListUrl = value; } }
		public string Content { get { return this.content; } set { this.content = value; } }
		public string ThumbUri { get { return this.thumbUri; } set { this.thumbUri = value; } }
		public string UserName { get { return this.userName; } set { this.userName = value; } }
		public string Description { get { return this.description; } set { this.description = value; } }
		public List<string> ThumnbnailUrlCollection { get { return this.thumbnailUrlCollection; } private set { this.thumbnailUrlCollection = value; } }
		public DateTime? PublishedAt { get { return this.publishedAt; } set { this.publishedAt = value; } }
		public int RatingPercentage { get { return this.ratingPercentage; } set { this.ratingPercentage = value; } }
		public int Views { get { return this.views; } set { this.views = value; } }
		public int Likes { get { return this.likes; } set { this.likes = value; } }
		public int Order { get { return this.order; } set { this.order = value; } }
		public Guid? ApplicationItemId { get { return this.applicationItemId; } set { this.applicationItemId = value; } }
		public int NrOfVideos { get { return this.nrOfVideos; } set { this.nrOfVideos = value; } }
		/// <summary>
		/// A publish time that is set and not MinValue always wins over the stored upload text, so
		/// assigning UploadDate only shows when no such publish time exists.
		/// </summary>
		public string UploadDate { get { if (this.PublishedAt.HasValue && this.PublishedAt.Value != DateTime.MinValue) return DataExtensions.FormatDateNormal(this.PublishedAt.Value); return this.uploadDate; } set { this.uploadDate = value; } }
		public string PreviewImageUrl { get { return this.ThumbUri; } set { } }//No implementation
		public string LargeImgUri { get { return null; } }
		public TimeSpan? Duration { get { return this.duration; } set { this.duration = value; } }
		public int DisLikes { get { return 0; } }

		/// <summary>
		/// Zero views give a fixed text. Other counts are digit-grouped in the current culture, so
		/// 12345 becomes 12,345 in an English culture.
		/// </summary>
		public string LL(){ return this.Views == 0 ? "View number unknown" : this.Views.ToString("#,##0", CultureInfo.CurrentCulture); }
	}
}

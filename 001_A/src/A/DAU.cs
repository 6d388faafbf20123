/*
 * Video item model filled from a CMSListContent row, mapping fixed fields directly and reading
 * extra values by resource keys through Global converters. Most getters return stored fields;
 * UploadDate, PreviewImageUrl, LargeImgUri and DisLikes compute or fix their results, and
 * GetFormattedViews turns the view count into display text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Pelvedor;
using MitaDex;

namespace A
{
    internal sealed class DAU : CAU
    {
        private Guid _internalGuid;
        private string _title;
        private string _playerUrl;
        private string _playlistUrl;
        private string _content;
        private string _thumbUri;
        private string _userName;
        private string _description;
        private List<string> _thumnbnailUrlCollection;
        private DateTime? _publishAt;
        private int _ratingPercentage;
        private int _views;
        private int _likes;
        private int _order;
        private Guid? _relatedApplicationGuid;
        private int _nrOfVideos;
        /// <summary>
        /// Starts empty, so UploadDate returns an empty string rather than null while nothing has
        /// been assigned.
        /// </summary>
        private string _uploadDate = string.Empty;
        private TimeSpan? _duration;

        public DAU()
        {
        }
        /// <summary>
        /// Name, Title and the updated date are defaulted, so a missing value yields an empty
        /// string rather than null.
        /// </summary>
        internal DAU(CMSListContent item)
        {
            InternalGuid = item.Id;
            PlayerUrl = item.Url;
            UserName = item.Name ?? string.Empty;
            ThumbUri = item.ImageId;
            // A value that is absent or not a string becomes an empty title.
            Title = item[BWU.J(189686)] as string ?? string.Empty;
            Description = DataExtensions.HtmlDecode(item.Description);
            Order = item.Order;
            // TimeSpan.FromSeconds takes the value as seconds, so 90.5 becomes 1 minute 30.5
            // seconds.
            Duration = TimeSpan.FromSeconds(Global.DBDouble(item[BWU.J(481341)]));
            ApplicationItemId = item.ApplicationItemId;
            PublishedAt = item.PublishDateTime;

            // A MinValue result leaves UploadDate at its empty default.
            var updated = Global.DBDateTime(item[BWU.J(577235)]);
            if (updated != DateTime.MinValue)
                UploadDate = DataExtensions.FormatDateNormal(updated);
            Likes = Global.DBInt(item[BWU.J(221097)]);

            var rating = Global.DBDouble(item[BWU.J(577256)]);

            // Maps a 0 to 5 rating to a percent, adding 0.5 before the int cast truncates so it
            // rounds: 4.33 gives 86.6 + 0.5 = 87.1, so 87. Ratings of zero or below leave the
            // percentage at 0.
            if (rating > 0)
                RatingPercentage = (int)((rating / 5) * 100.0 + 0.5);
            Views = Global.DBInt(item[BWU.J(158002)]);
        }

        #region special

        public Guid InternalGuid
        {
            get { return _internalGuid; }
            set { _internalGuid = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string PlayerUrl
        {
            get { return _playerUrl; }
            set { _playerUrl = value; }
        }

        public string PlayListUrl
        {
            get { return _playlistUrl; }
            set { _playlistUrl = value; }
        }

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public string ThumbUri
        {
            get { return _thumbUri; }
            set { _thumbUri = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public List<string> ThumnbnailUrlCollection
        {
            get { return _thumnbnailUrlCollection; }
            private set { _thumnbnailUrlCollection = value; }
        }

        public DateTime? PublishedAt
        {
            get { return _publishAt; }
            set { _publishAt = value; }
        }

        public int RatingPercentage
        {
            get { return this._ratingPercentage; }
            set { this._ratingPercentage = value; }
        }

        public int Views
        {
            get { return this._views; }
            set { this._views = value; }
        }

        public int Likes
        {
            get { return this._likes; }
            set { this._likes = value; }
        }
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        public Guid? ApplicationItemId
        {
            get { return _relatedApplicationGuid; }
            set { _relatedApplicationGuid = value; }
        }

        public int NrOfVideos
        {
            get { return _nrOfVideos; }
            set { _nrOfVideos = value; }
        }

        public string UploadDate
        {
            // A real PublishedAt wins and is formatted on every read; only when it is null or
            // MinValue does the stored upload date text show.
            get { return PublishedAt == null || (DateTime)PublishedAt == DateTime.MinValue ? _uploadDate : DataExtensions.FormatDateNormal(PublishedAt.Value); }
            set { _uploadDate = value; }
        }

        #endregion

        public string PreviewImageUrl
        {
            get { return ThumbUri; }
            // Assignments are discarded; reads always follow ThumbUri.
            set { }
        }
        public string LargeImgUri
        {
            get
            {
                return null;
            }
        }

        public TimeSpan? Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        /// <summary>
        /// Always 0; no dislike value is read from the source item.
        /// </summary>
        public int DisLikes
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Zero views yields a fixed resource string instead of a formatted number; other counts
        /// use a resource format in the current culture, so the output can differ by locale.
        /// </summary>
        public string GetFormattedViews()
        {
            if (Views == 0)
                return BWU.J(331);

            return Views.ToString(BWU.J(577230), CultureInfo.CurrentCulture);
        }
    }
}

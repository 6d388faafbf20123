/*
 * Binds Android pinch gestures to callbacks and defines data contracts for search results
 * deserialized from JSON. ZoomScaleListener forwards the start of a scale gesture and each scale
 * step to optional actions. ResultTweet maps one result's JSON fields to properties and exposes
 * them through UP's explicit members, deriving a timestamp and a link from the raw fields. Hashtag
 * is the surrounding response: paging fields plus the list of ResultTweet results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using global::Android.Runtime;
using A;
using QA;
using SA;
using TA;

namespace Pelvedor
{
    public sealed class ZoomScaleListener : global::Android.Views.ScaleGestureDetector.SimpleOnScaleGestureListener
    {
        Action onScaleBegin;
        Action<global::Android.Views.ScaleGestureDetector> onScale;


        #region constructor 


        public ZoomScaleListener(Action onScaleBegin, Action<global::Android.Views.ScaleGestureDetector> onScale)
        {

            this.onScaleBegin = onScaleBegin;
            this.onScale = onScale;
        }
        #endregion
        #region public methods 

        /// <summary>
        /// Returns true even without a callback so the detector goes on to deliver OnScale calls
        /// for this gesture.
        /// </summary>
        public override bool OnScaleBegin(global::Android.Views.ScaleGestureDetector detector)
        {
            if (onScaleBegin != null)
            { onScaleBegin(); }

            return true;
        }

        /// <summary>
        /// Returning true marks the event as handled, so the detector measures the next scale
        /// factor from this event instead of accumulating movement.
        /// </summary>
        public override bool OnScale(global::Android.Views.ScaleGestureDetector detector)
        {
            if (onScale != null)
            {
                onScale(detector);
            }

            return true;
        }

        #endregion
    }
}

namespace Pelvedor
{
    /// <summary>
    /// Preserve(AllMembers) keeps the members from the Xamarin linker, since the serializer reaches
    /// them only through reflection.
    /// </summary>
    [Serializable]
    [Preserve(AllMembers = true)]
    [DataContract]
    sealed class ResultTweet : UP
    {
        [Preserve]
        public ResultTweet()
        {
        }


        [DataMember(Name = @"created_at")]
        [Preserve]
        public string Date { get; set; }

        /// <summary>
        /// Not serialized; parsed from Date on every read. The text must match the format exactly,
        /// including the literal +0000 offset and en-US day and month names; another offset or a
        /// null Date fails to parse, and the property then returns default(DateTime), that is
        /// DateTime.MinValue.
        /// </summary>
        [IgnoreDataMember]
        public DateTime TimeStamp
        {
            get
            {
                DateTime tempDate;
                const string dateFormat = "ddd, dd MMM yyyy HH:mm:ss +0000";
                DateTime.TryParseExact(Date, dateFormat, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.AdjustToUniversal,out tempDate);
                return tempDate;
            }
        }

        [Preserve]
        [DataMember(Name = @"from_user")]
        public string Fromuser { get; set; }

        [DataMember(Name = @"from_user_id")]
        [Preserve]
        public long FromUserID { get; set; }

        [Preserve]
        [DataMember(Name = @"from_user_id_str")]
        public string FromUserIDAsString { get; set; }

        [DataMember(Name = @"from_user_name")]
        [Preserve]
        public string FromUserName { get; set; }

        [DataMember(Name = @"id")]
        [Preserve]
        public long ID { get; set; }

        [Preserve]
        [DataMember(Name = @"id_str")]
        public string IDAsString { get; set; }

        [DataMember(Name = @"iso_language_code")]
        [Preserve]
        public string ISOLanguageCode { get; set; }

        [DataMember(Name = @"profile_image_url")]
        [Preserve]
        public string ProfileImageURL { get; set; }

        [Preserve]
        [DataMember(Name = @"profile_image_url_https")]
        public string ProfileImageURL_HTTPS { get; set; }

        [Preserve]
        [DataMember(Name = @"profile_banner_url")]
        public string ProfileBannerURL { get; set; }

        [Preserve]
        [DataMember(Name = @"source")]
        public string Source { get; set; }

        [Preserve]
        [DataMember(Name = @"text")]
        public string Text { get; set; }

        [Preserve]
        [DataMember(Name = @"to_user")]
        public string ToUser { get; set; }

        [DataMember(Name = @"to_user_id_str")]
        [Preserve]
        public string ToUserIDAsString { get; set; }

        [DataMember(Name = @"to_user_name")]
        [Preserve]
        public string ToUserName { get; set; }

        [Preserve]
        [DataMember(Name = @"in_reply_to_status_id_str")]
        public string InReplyToStatusIDAsString { get; set; }

        [DataMember(Name = "entities")]
        [Preserve]
        public RetweetedEntities ents { get; set; }

        /// <summary>
        /// Kept out of serialization; written and read only through UP.F.
        /// </summary>
        [IgnoreDataMember]
        public string refurnishedTwitter { get; set; }




        string UP.B
        {
            get
            {
                return this.ProfileImageURL;
            }
        }

        string UP.C
        {
            get
            {
                return this.FromUserName;
            }
        }

        string UP.D
        {
            get
            {
                return this.Fromuser;
            }
        }

        /// <summary>
        /// Unlike UP.G, which returns Text unchanged, this passes Text through ODB.E.
        /// </summary>
        string UP.E
        {
            get
            {

                return ODB.E(Text);
            }
        }

        string UP.F
        {
            get
            {
                return refurnishedTwitter;
            }
            set
            {
                this.refurnishedTwitter = value;
            }
        }

        DateTime UP.H
        {
            get
            {
                return TimeStamp;
            }
        }

        string UP.G
        {
            get
            {
                return Text;
            }
        }

        long UP.A
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// Reads false and discards writes, so setting it has no effect on this type.
        /// </summary>
        bool UP.I
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        bool UP.J
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Constant false, so a result of this type is never treated as a retweet.
        /// </summary>
        bool UP.IsRetweet
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Built from the user name and numeric ID: user abc with ID 42 gives a path ending in
        /// abc/statuses/42.
        /// </summary>
        public string PermaLink
		{
			get
			{

				// A null Fromuser gives an empty user segment in the link.
				return string.Format("https://twitter.com/{0}/statuses/{1}",Fromuser, ID);
			}
		}

        /// <summary>
        /// Same value as UP.C, because a plain result has no separate retweeter.
        /// </summary>
        string UP.RetweeterUserName
        {
            get
            {
                return this.FromUserName;
            }
        }

        TwitterEntity UP.K
        {
            get
            {
                // Twitter entities (URLs, media, hashtags,...)
                return ents;
            }
        }
    }
}

namespace Pelvedor
{
    /// <summary>
    /// Search response envelope; Results holds the tweets, while the id, page and URL fields place
    /// this page and point to the next or newer results.
    /// </summary>
    [Serializable]
    [DataContract]
    sealed class Hashtag
    {
		[Preserve]
        public Hashtag()
        {
        }

        [DataMember(Name = @"completed_in")]
        [Preserve]
        public double CompletedIn { get; set; }

        [DataMember(Name = @"max_id")]
        [Preserve]
        public long MaxID { get; set; }

        [Preserve]
        [DataMember(Name = @"max_id_str")]
        public string MaxIDAsString { get; set; }

		/// <summary>
		/// Null when the JSON has no next_page field, since the serializer leaves a missing string
		/// member unset.
		/// </summary>
		[DataMember (Name = @"next_page")]
        [Preserve]
		public string NextPageURL { get; set; }

        [Preserve]
        [DataMember(Name = @"page")]
        public int Page { get; set; }

        [Preserve]
        [DataMember(Name = @"query")]
        public string Query { get; set; }

        [Preserve]
        [DataMember(Name = @"refresh_url")]
        public string RefreshURL { get; set; }

        /// <summary>
        /// Null rather than an empty list when the response lacks a results field.
        /// </summary>
        [Preserve]
        [DataMember(Name = @"results")]
        public List<ResultTweet> Results { get; set; }

        [DataMember(Name = @"results_per_page")]
        [Preserve]
        public int ResultsPerPage { get; set; }

        [DataMember(Name = @"since_id")]
        [Preserve]
        public long SinceID { get; set; }

        [Preserve]
        [DataMember(Name = @"since_id_str")]
        public string SinceIDAsString { get; set; }


    }
}

using System;
using System.Globalization;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// One Vimeo video as the video lists and detail screens show it, read from a <see cref="VimeoObject"/>
    /// of the Vimeo API (VimeoVideoController, VideoVimeoChannelDataSource, KIK and UAU map each entry of
    /// a page onto one). The detail screens show the upload date only for this kind of video.
    /// </summary>
    internal sealed class VMVideo : IVideo, A.ILN, A.CAU
    {
        readonly VimeoObject video;

        public VMVideo(VimeoObject video)
        {
            this.video = video ?? new VimeoObject();
        }

        public string Title
        {
            get { return video.name ?? string.Empty; }
        }

        /// <summary>
        /// The video's page on Vimeo, which the detail screens open when the thumbnail is tapped.
        /// </summary>
        public string PlayerUrl
        {
            get { return video.link; }
        }

        /// <summary>
        /// The creation time, written as the framework writes dates; empty when the API gave none or
        /// one that does not parse.
        /// </summary>
        public string UploadDate
        {
            get
            {
                DateTime created;
                if (string.IsNullOrEmpty(video.created_time)
                    || !DateTime.TryParse(video.created_time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out created))
                    return string.Empty;
                return DataExtensions.FormatDateNormal(created.ToLocalTime());
            }
        }

        /// <summary>
        /// The smallest picture of the video, for list cells.
        /// </summary>
        public string PreviewImageUrl
        {
            get
            {
                var size = Pictures().OrderBy(s => s.width).FirstOrDefault();
                return size == null ? null : size.link;
            }
        }

        /// <summary>
        /// The largest picture of the video, for the detail screen.
        /// </summary>
        public string LargeImgUri
        {
            get
            {
                var size = Pictures().OrderByDescending(s => s.width).FirstOrDefault();
                return size == null ? null : size.link;
            }
        }

        public string Description
        {
            get { return video.description ?? string.Empty; }
        }

        /// <summary>
        /// A duration of 0 is how the API's missing duration reads (see <see cref="VimeoObject.duration"/>),
        /// so it gives no duration.
        /// </summary>
        public TimeSpan? Duration
        {
            get { return video.duration > 0 ? TimeSpan.FromSeconds(video.duration) : null; }
        }

        public int Views
        {
            get { return video.stats != null && video.stats.plays.HasValue ? video.stats.plays.Value : 0; }
        }

        /// <summary>
        /// The Vimeo objects read here carry no like or dislike counts, so both read 0 and the screens
        /// hide the like line.
        /// </summary>
        public int Likes
        {
            get { return 0; }
        }

        public int DisLikes
        {
            get { return 0; }
        }

        /// <summary>
        /// As the framework's CmsVideo writes its views: "-" for none, else in thousands.
        /// </summary>
        public string FormattedViews()
        {
            if (Views == 0)
                return "-";
            return Views.ToString(@" 0,.", CultureInfo.CurrentCulture);
        }

        string A.CAU.GetFormattedViews()
        {
            return FormattedViews();
        }

        System.Collections.Generic.IEnumerable<VimeoSize> Pictures()
        {
            if (video.pictures == null || video.pictures.sizes == null)
                return Enumerable.Empty<VimeoSize>();
            return video.pictures.sizes.Where(s => s != null && !string.IsNullOrEmpty(s.link));
        }
    }
}

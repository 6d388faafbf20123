using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Pelvedor
{
    /// <summary>
    /// One UStream video as the video lists and detail screens show it, read from one element of a UStream feed
    /// (an "entry" or its "content", or a "stream"; the UStream sources of VideoNew 4 make one per element). The
    /// detail screens embed its player url in a web view instead of showing a thumbnail.
    /// Values are read from the element's children by name, case ignored; a missing child gives an empty value.
    /// </summary>
    internal sealed class USVideo : IVideo
    {
        readonly XElement element;

        public USVideo(XElement element)
        {
            this.element = element ?? new XElement("entry");
        }

        public string Title
        {
            get { return Value("title"); }
        }

        /// <summary>
        /// The address of the stream's player, which the detail screens load in an iframe.
        /// </summary>
        public string PlayerUrl
        {
            get { return Value("url").OrWhenNullOrEmpty(Value("link")); }
        }

        public string UploadDate
        {
            get
            {
                DateTime created;
                var value = Value("createdAt").OrWhenNullOrEmpty(Value("created"));
                if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out created))
                    return string.Empty;
                return DataExtensions.FormatDateNormal(created.ToLocalTime());
            }
        }

        /// <summary>
        /// The small picture for list cells: the "small" child of the image element, else the image element's text.
        /// </summary>
        public string PreviewImageUrl
        {
            get { return Image("small", "medium"); }
        }

        public string LargeImgUri
        {
            get { return Image("medium", "small"); }
        }

        public string Description
        {
            get { return Value("description"); }
        }

        /// <summary>
        /// The length in seconds; none when missing or 0.
        /// </summary>
        public TimeSpan? Duration
        {
            get
            {
                double seconds;
                return double.TryParse(Value("length"), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds > 0 ? TimeSpan.FromSeconds(seconds) : null;
            }
        }

        public int Views
        {
            get { return Number("views"); }
        }

        public int Likes
        {
            get { return Number("likes"); }
        }

        public int DisLikes
        {
            get { return 0; }
        }

        /// <summary>
        /// As the framework's other videos write their views: "-" for none, else in thousands.
        /// </summary>
        public string FormattedViews()
        {
            if (Views == 0)
                return "-";
            return Views.ToString(@" 0,.", CultureInfo.CurrentCulture);
        }

        XElement Child(XElement parent, string name)
        {
            return parent.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
        }

        string Value(string name)
        {
            var child = Child(element, name);
            return child == null ? string.Empty : child.Value.Trim();
        }

        int Number(string name)
        {
            int value;
            return int.TryParse(Value(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        string Image(string size, string otherSize)
        {
            var image = Child(element, "imageUrl") ?? Child(element, "image");
            if (image == null)
                return null;
            var url = (Child(image, size) ?? Child(image, otherSize) ?? image).Value.Trim();
            return url.Length == 0 ? null : url;
        }
    }
}

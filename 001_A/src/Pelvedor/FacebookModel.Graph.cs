using System;

namespace Pelvedor
{
    /// <summary>
    /// The Graph API answers that screens in this namespace name as FacebookModel.X (this class hides
    /// the FacebookModel namespace there): each is the namespace's class of the same name.
    /// </summary>
    public partial class FacebookModel
    {
        internal class RootObject<T> : global::FacebookModel.RootObject<T>
        {
        }

        internal class User : global::FacebookModel.User
        {
        }

        internal class Comment : global::FacebookModel.Comment
        {
        }

        internal class Photo : global::FacebookModel.Photo
        {
        }

        internal class Album : global::FacebookModel.Album
        {
        }

        internal class Event : global::FacebookModel.Event
        {
        }

        /// <summary>
        /// What the wall screens show of a feed post, as the Graph WallMessage gives it.
        /// </summary>
        public partial class WallMessage
        {
            public string Message
            {
                get { return message ?? description; }
            }

            /// <summary>
            /// created_time in local time; MinValue when it does not parse.
            /// </summary>
            public DateTime Date
            {
                get
                {
                    DateTimeOffset value;
                    return DateTimeOffset.TryParse(created_time, out value) ? value.LocalDateTime : DateTime.MinValue;
                }
            }

            public string PictureName
            {
                get { return caption; }
            }

            public bool HasPicture
            {
                get { return !string.IsNullOrEmpty(picture); }
            }

            public bool BigPicture
            {
                get { return type == "photo"; }
            }

            public int LikeCount
            {
                get { return likes != null && likes.data != null ? likes.data.Count : 0; }
            }

            public int CommentCount
            {
                get { return comments != null && comments.data != null ? comments.data.Count : 0; }
            }
        }
    }
}

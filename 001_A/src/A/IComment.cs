using System;
using System.Xml.Linq;

namespace A
{
    internal interface IComment
    {
        /// <summary>
        /// Text of the comment.
        /// </summary>
        string Text { get; set; }
        // Number of likes
        int Likes { get; set; }
        // Avatar of the owner
        string AvatarUrl { get; set; }
        // Published
        DateTime Published { get; set; }
        // small image to display
        string ImageUrl { get; set; }
        // owner of comment
        string Owner { get; set; }
        // Convert XML to proper object
        IComment Parse(XElement element);
    }
}

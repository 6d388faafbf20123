/*
 * Exposes read-only media details: player and image URLs, title, description, an upload date kept
 * as a string, and a nullable duration. It also has integer view, like and dislike counts, and ME,
 * which returns a string.
 */
using Newtonsoft.Json.Linq;
using System;

namespace A
{
    internal interface WMO
    {
        string PlayerUrl
        {
            get;
        }
        string UploadDate
        {
            get;
        }
        string PreviewImageUrl
        {
            get;
        }
        string ME ();
        string LargeImgUri
        {
            get;
        }
        string Description
        {
            get;
        }
        TimeSpan? Duration
        {
            get;
        }
        string Title
        {
            get;
        }
        int Views
        {
            get;
        }
        int Likes
        {
            get;
        }
        int DisLikes
        {
            get;
        }
    }
}

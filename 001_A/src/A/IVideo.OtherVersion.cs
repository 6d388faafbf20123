/*
 * Read-only video metadata: title, player and image URLs, description, an optional duration, view
 * and like counts, and embed HTML through GetEmbedHtml.
 */
using System;

namespace A
{
    internal interface IVideo
    {
        string Title { get; }
        string PlayerUrl { get; }
        string UploadDate { get; }
        string PreviewImageUrl { get; }
        string LargeImgUri { get; }
        string Description { get; }
        TimeSpan? Duration { get; }
        int Views { get; }
        int Likes { get; }
        int DisLikes { get; }
        string GetEmbedHtml();
    }
}

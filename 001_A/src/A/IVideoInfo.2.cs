/*
 * Read-only description of a video: its title, URLs, upload date, images and description, an
 * optional duration, view and vote counts, and a details string.
 */
namespace A
{
    using CLU;
    using System;

    internal interface IVideoInfo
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
        string GetDetails();
    }
}

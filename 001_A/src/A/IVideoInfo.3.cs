/*
 * Read-only description of a video: title, URLs, upload date, images, description, optional
 * duration, view and like counts, and an embed URL.
 */
namespace A
{
    interface IVideoInfo
    {
        string Title { get; }
        string PlayerUrl { get; }
        string UploadDate { get; }
        string PreviewImageUrl { get; }
        string LargeImgUri { get; }
        string Description { get; }
        System.Nullable<System.TimeSpan> Duration { get; }
        int Views { get; }
        int Likes { get; }
        int DisLikes { get; }
        string GetEmbedUrl();
    }
}

/*
 * Read-only video metadata: title, URLs, upload date, description, optional duration, view and
 * like counts, plus an ID getter.
 */
namespace A
{
    interface IVideo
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
        string GetVideoId();
    }
}

/*
 * Kinds of gallery content: pictures, videos and documents.
 */
namespace A
{
    internal enum GalleryKind { Picture, Video, Document }
}

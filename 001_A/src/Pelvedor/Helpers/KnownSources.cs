/*
 * Photo and video source kinds. Unknown is -1 and 0 is unnamed.
 */
namespace Pelvedor.Helpers
{
    internal enum KnownPhotoSources
    {
        Unknown = -1,
        Flickr = 1,
        Picasa = 2,
        CmsList = 3,
    }

    internal enum KnownVideoSources
    {
        Unknown = -1,
        YouTube = 1,
    }
}

/*
 * Lists media player kinds, with None as zero, so an unset value means None.
 */
namespace Pelvedor
{
    public enum MediaPlayerType
    {
        None = 0,
        Default = 1,
        Streaming = 2,
        Deezer = 3
    }
}

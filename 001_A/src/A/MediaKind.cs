/*
 * Media kinds from None through Link; None is the zero value.
 */
namespace A
{
    internal enum MediaKind
    {
        None,
        Image,
        Video,
        Audio,
        Document,
        Link
    }
}

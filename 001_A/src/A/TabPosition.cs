/*
 * Declares the four edges at which tabs may be placed.
 */
namespace A
{
    internal enum TabPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }
}

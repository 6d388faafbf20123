/*
 * Callback delegate that takes a single WEO argument and returns nothing.
 */
namespace A
{
    internal delegate void GEO(WEO e);
}

/*
 * Enum starting at 1, so T is 1, C is 2 and D is 3, and default(XPT), which is 0, matches no
 * member.
 */
namespace A
{
    internal enum XPT
    {
        T = 1,
        C,
        D
    }
}

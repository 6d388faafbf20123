/*
 * Four-member enum numbered by default, so T is 0, C is 1, D is 2 and G is 3.
 */
namespace A
{
    internal enum IPT
    {
        T,
        C,
        D,
        G
    }
}

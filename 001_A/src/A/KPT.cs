/*
 * Two-member enum numbered by default, so T is 0 and C is 1.
 */
namespace A
{
    internal enum KPT
    {
        T,
        C
    }
}

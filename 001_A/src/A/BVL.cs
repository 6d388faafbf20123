/*
 * Two-valued enum with H = 0 and O = 1.
 */
namespace A
{
    internal enum BVL
    {
        H,
        O
    }
}

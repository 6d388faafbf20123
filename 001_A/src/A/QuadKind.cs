/*
 * Four-member enumeration with implicit values zero through three.
 */
namespace A
{
    internal enum QuadKind
    {
        First,
        Second,
        Third,
        Fourth
    }
}

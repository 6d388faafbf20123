/*
 * Three-member enumeration with implicit values zero, one and two.
 */
namespace A
{
    internal enum TripleKind
    {
        First,
        Second,
        Third
    }
}

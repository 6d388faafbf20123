/*
 * Three ordered modes with implicit values zero, one and two.
 */
namespace A
{
    internal enum TripleMode
    {
        First,
        Second,
        Third
    }
}

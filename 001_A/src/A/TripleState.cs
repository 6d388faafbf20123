/*
 * Three states; First is zero and therefore the default value.
 */
namespace A
{
    internal enum TripleState
    {
        First,
        Second,
        Third
    }
}

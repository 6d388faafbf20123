/*
 * Five-member enum numbered by default from 0 to 4: T, C, D, G, Y.
 */
namespace A
{
    internal enum RDC
    {
        T,
        C,
        D,
        G,
        Y
    }
}

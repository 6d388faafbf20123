/*
 * Five-member enum numbered by default from 0 to 4: T, C, D, G, Y.
 */
using Pelvedor.DataModel;

namespace A
{
    internal enum RYT
    {
        T,
        C,
        D,
        G,
        Y
    }
}

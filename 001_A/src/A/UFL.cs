/*
 * Six-valued enum numbered 0 through 5.
 */
namespace A
{
    internal enum UFL
    {
        H,
        O,
        I,
        D,
        V,
        C
    }
}

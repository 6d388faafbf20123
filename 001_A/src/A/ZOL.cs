/*
 * Three-valued enum numbered 0 through 2.
 */
namespace A
{
    internal enum ZOL
    {
        H,
        O,
        I
    }
}

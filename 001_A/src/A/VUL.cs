/*
 * Four-valued enum numbered 0 through 3.
 */
namespace A
{
    internal enum VUL
    {
        H,
        O,
        I,
        D
    }
}

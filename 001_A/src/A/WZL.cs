/*
 * Three-valued enum numbered 0 through 2.
 */
namespace A
{
    internal enum WZL
    {
        H,
        O,
        I
    }
}

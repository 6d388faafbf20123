/*
 * Enum with explicit values, where T is -1 and C is 1.
 */
namespace A
{
    internal enum DXC
    {
        T = -1,
        C = 1
    }
}

/*
 * Enum with T as 1 and C as -1, the reverse of DXC.
 */
namespace A
{
    internal enum DYF
    {
        T = 1,
        C = -1
    }
}

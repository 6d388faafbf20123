/*
 * Enum with T as 1 and C as -1, the same values as DYF.
 */
namespace A
{
    internal enum YYF
    {
        T = 1,
        C = -1
    }
}

/*
 * Ascending is 1 and Descending is -1; default(SortDirection) is zero, which matches neither.
 */
namespace A
{
    using CLU;

    internal enum SortDirection
    {
        Descending = -1,
        Ascending = 1
    }
}

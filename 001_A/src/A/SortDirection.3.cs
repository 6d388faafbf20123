/*
 * Descending is -1 and Ascending is 1, so casting to int gives a sign that can invert a
 * comparison.
 */
namespace A
{
    internal enum SortDirection
    {
        Descending = -1,
        Ascending = 1
    }
}

/*
 * Two-member enum whose default value is I.
 */
namespace A
{
    internal enum NOE
    {
        I,
        W
    }
}

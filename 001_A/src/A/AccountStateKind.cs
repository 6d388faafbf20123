/*
 * Account completeness state; None is zero, so unset values read as None.
 */
namespace A
{
    internal enum AccountStateKind : int
    {
        None = 0,
        Partial = 1,
        Complete = 2,
    }
}

/*
 * Outcome of an account operation; None is the zero default.
 */
namespace A
{
    internal enum AccountResultKind : int
    {
        None = 0,
        Success = 1,
        Failure = 2,
    }
}

/*
 * Unknown is -1 and no member is zero, so an uninitialized value of this enum matches none of
 * them.
 */
namespace A
{
    internal enum ResultCode
    {
        Unknown = -1, Success = 1, Cancelled = 2, Failed = 3
    }
}

/*
 * Eight ordered kinds; Default, value zero, is the scheduler's default argument.
 */
namespace A
{
    internal enum NotificationKind
    {
        Default,
        Second,
        Third,
        Fourth,
        Fifth,
        Sixth,
        Seventh,
        Eighth
    }
}

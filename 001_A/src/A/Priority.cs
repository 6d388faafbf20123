/*
 * Priorities start at 1, so default(Priority) is 0, matching no member.
 */
namespace A
{
    enum Priority
    {
        Low = 1,
        Normal = 2,
        High = 3,
    }
}

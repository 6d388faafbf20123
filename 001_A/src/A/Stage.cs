/*
 * Eight ordered stages, numbered 0 for First through 7 for Eighth.
 */
namespace A
{
    enum Stage
    {
        First,
        Second,
        Third,
        Fourth,
        Fifth,
        Sixth,
        Seventh,
        Eighth,
    }
}

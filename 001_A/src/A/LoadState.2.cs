/*
 * Declares three load phases: idle, loading and done.
 */
namespace A
{
    internal enum LoadState
    {
        Idle,
        Loading,
        Done
    }
}

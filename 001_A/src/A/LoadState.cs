/*
 * Load progress states: Idle is the zero default, then Loading, then Loaded.
 */
namespace A
{
    internal enum LoadState
    {
        Idle = 0,
        Loading = 1,
        Loaded = 2
    }
}

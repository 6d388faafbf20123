/*
 * Exposes a single read-only string.
 */
namespace A
{
    internal interface DLO
    {
        string H
        {
            get;
        }
    }
}

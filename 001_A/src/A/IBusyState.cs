/*
 * Exposes a read-only busy flag beside a settable active flag.
 */
namespace A
{
    internal interface IBusyState
    {
        bool IsBusy { get; }
        bool IsActive { get; set; }
    }
}

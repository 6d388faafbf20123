/*
 * Contract for a toggle whose availability can only be read, while its enabled state can be set.
 */
namespace A
{
    internal interface IToggleState
    {
        bool IsAvailable { get; }
        bool IsEnabled { get; set; }
    }
}

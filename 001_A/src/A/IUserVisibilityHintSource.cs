/*
 * Marked obsolete; exposes a settable visibility hint and an event carrying a boolean.
 */
namespace A
{
    using Pelvedor;
    using System;

    [Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
    internal interface IUserVisibilityHintSource
    {
        bool UserVisibleHint { get; set; }
        event EventHandler<DataEventArgs<bool>> UserVisibleHintChanged;
    }
}

/*
 * Contract, marked obsolete, for a source of a settable Boolean user-visible hint that raises an
 * event carrying a Boolean value.
 */
using System;
namespace A
{
    [global::System.Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
    internal interface IUserVisibilityHintSource
    {
        Boolean UserVisibleHint { get; set; }
        event EventHandler<Pelvedor.DataEventArgs<Boolean>> UserVisibleHintChanged;
    }
}

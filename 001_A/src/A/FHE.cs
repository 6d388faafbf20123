/*
 * Carries a settable bool and an event whose DataEventArgs<bool> carries that kind of flag; the
 * type is marked obsolete.
 */
using System;

namespace A
{
    [Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
    internal interface FHE
    {
        bool RDL
        {
            get;
            set;
        }
        event EventHandler<Pelvedor.DataEventArgs<bool>> RC;
    }
}

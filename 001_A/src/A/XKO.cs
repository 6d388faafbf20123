/*
 * Marked obsolete. It exposes a read-write bool RC and an event DC whose data arguments carry a
 * bool.
 */
using System;
using Pelvedor;

namespace A
{
    [Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
    internal interface XKO
    {
        bool RC
        {
            get;
            set;
        }

        event EventHandler<DataEventArgs<bool>> DC;
    }
}

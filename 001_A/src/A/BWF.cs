/*
 * Holds one key/value pair tied to an application item id, shown as "Key = Value" in the debugger.
 */
using System;

namespace A
{
    [System.Diagnostics.DebuggerDisplayAttribute("{Key} = {Value}")]
    internal sealed class BWF
    {
        public Guid ApplicationItemId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            // The id, key and value fill format slots 0, 1 and 2 in that order.
            return String.Format(IPC.D(220274), ApplicationItemId, Key, Value);
        }
    }
}

/*
 * Holds one key/value string pair tied to an application item Guid, exposed through plain get/set
 * properties; ToString prints all three values, and the debugger shows the object as Key = Value.
 */
using System;

namespace Pelvedor
{
    [System.Diagnostics.DebuggerDisplay("{Key} = {Value}")]
    internal sealed class JSONData
    {
        Guid applicationItemId;
        string key;
        string value;

        public Guid ApplicationItemId
        {
            get { return applicationItemId; }
            set { applicationItemId = value; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override string ToString()
        {
            return string.Format("JSON applicationItemId: {0}, key: {1}, value: {2}", ApplicationItemId, Key, Value);
        }
    }
}

/*
 * Holds one string key/value pair tied to an application item id. ToString writes the id after a
 * fixed prefix, then key and value joined by a colon, so Key "a" and Value "b" end in "a:b".
 */
using System.Diagnostics;

namespace A
{
    [DebuggerDisplayAttribute("{Key} = {Value}")]
    internal sealed class MyStorageKeyValuePairModel
    {

        public MyStorageKeyValuePairModel()
        {

        }

        #region Public Properties

        public System.Guid ApplicationItemId { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        #endregion

        #region Support Methods

        public override string ToString()
        {
            return string.Format("HOJ:{0}, {1}:{2}", this.ApplicationItemId, this.Key, this.Value);
        }

        #endregion
    }
}

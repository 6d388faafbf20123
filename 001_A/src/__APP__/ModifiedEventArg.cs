using System;
using Newtonsoft.Json.Linq;

namespace __APP__
{
    /// <summary>
    /// Represent a modifiedEventArgs data store
    /// </summary>
    internal sealed class ModifiedEventArg<U> : EventArgs
    {
        /// <summary>
        /// Gets or sets the old value.
        /// </summary>
        /// <value>The old.</value>
        public U Old { get; set; }

        /// <summary>
        /// Gets or sets the new value.
        /// </summary>
        /// <value>The new object.</value>
        public U New { get; set; }
    }
}

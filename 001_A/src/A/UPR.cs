using System;

namespace A
{
    /// <summary>
    /// Delegate definition for web request handler functions
    /// </summary>
    internal delegate void UPR<Q>(QHR<Q> completedHandler);
}

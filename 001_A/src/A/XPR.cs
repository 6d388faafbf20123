using System;

namespace A
{
    /// <summary>
    /// Delegate definition for functions that process the successful result of a http request
    /// </summary>
    internal delegate R XPR<Q, R>(R fallback, RHR<Q> request);
}

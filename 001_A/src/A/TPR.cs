using System;

namespace A
{
    /// <summary>
    /// Delegate definition for functions that process the successful result of a file download
    /// </summary>
    internal delegate R TPR<Q, R>(string filepath, RHR<Q> request);
}

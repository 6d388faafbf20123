using System;

namespace A
{
    /// <summary>
    /// Delegate definition for functions that process the successful result of a web download
    /// </summary>
    internal delegate R VPR<Q, R>(byte[] input, RHR<Q> request);
}

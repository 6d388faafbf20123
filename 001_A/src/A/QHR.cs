using System;

namespace A
{
    /// <summary>
    /// Delegate definition for functions that handle completion events for download requests 
    /// </summary>
    internal delegate void QHR<Q>(Q result, byte[] output, Exception ex);
}

using System;

namespace A
{
    /// <summary>
    /// Raises an event carrying IPL arguments.
    /// </summary>
    internal interface QDE
    {
        event EventHandler<IPL> OHE;
    }
}

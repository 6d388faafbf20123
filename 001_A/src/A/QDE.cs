/*
 * Declares a single completion event carrying CompletedEventArgs.
 */
using System;

namespace A
{
    internal interface QDE
    {
        event EventHandler<Pelvedor.CompletedEventArgs> OHE;
    }
}

/*
 * Exposes one Updated event carrying application item change arguments.
 */
namespace A
{
    using Pelvedor;
    using System;

    internal interface IUpdateNotifier
    {
        event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> Updated;
    }
}

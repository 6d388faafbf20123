/*
 * Contract for a source that raises Notified with KZQ event data.
 */
using System;
namespace A
{
    interface INotifier
    {
        event EventHandler<KZQ> Notified;
    }
}

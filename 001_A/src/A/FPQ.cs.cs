/*
 * Contract exposing a single Completed event whose arguments are of type GNC.
 */
using System;
namespace A
{
    internal interface ICompletionNotifier
    {
        event EventHandler<GNC> Completed;
    }
}

/*
 * A session started on a PropertyBag that reports failure with a string message, or completion,
 * through events.
 */
using System;

namespace A
{
    internal interface ITransferSession
    {
        string Title
        {
            get;
        }

        void Start(Pelvedor.PropertyBag item);

        void Stop();

        event Action<string> Failed;

        event Action Completed;

        void Reset();
    }
}

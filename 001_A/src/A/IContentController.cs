/*
 * Contract for content that is initialized from a property bag, started and stopped, and that
 * reports title changes and completion.
 */
namespace A
{
    using Pelvedor;
    using System;

    internal interface IContentController
    {
        string Title { get; }
        void Initialize(Pelvedor.PropertyBag item);
        void Start();
        event Action<string> TitleChanged;
        event Action Completed;
        void Stop();
    }
}

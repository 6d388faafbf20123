/*
 * Holds a list of gallery items, with Initialize and events for changes and failures.
 */
namespace A {
    using System.Collections.Generic;
    [Pelvedor.Preserve(AllMembers = true)]
    interface IItemStore<T> where T : A.IGalleryItem {
        List<T> Items { get; }
        void Initialize();
        event ChangedHandler Changed;
        event A.FailedHandler Failed;
    }
    /// <summary>
    /// Parameterless delegate used by the Changed event.
    /// </summary>
    delegate void ChangedHandler();
}

namespace A {
    using System.Collections.Generic;
    [Pelvedor.Preserve(AllMembers = true)]
    interface IItemStore<T> where T : LUJ {
        List<T> Items { get; }
        void Initialize();
        event ChangedHandler Changed;
        event QCJ Failed;
    }
    delegate void ChangedHandler();
}

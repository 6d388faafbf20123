namespace A {
    using System.Collections.Generic;
    [MFH(AllMembers = true)]
    interface IItemStore<T> where T : LUJ {
        List<T> Items { get; }
        void Initialize();
        event ChangedHandler Changed;
        event QCJ Failed;
    }
    delegate void ChangedHandler();
}

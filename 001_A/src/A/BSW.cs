/*
 * Declares a subscription store contract with add, remove, lookup, clear and save, plus GPS states
 * with explicit values 0 to 2.
 */
namespace A
{
    interface ISampleExceptionKeyValueStore
    {
        void Add(Pelvedor.Subscription entry);
        void Remove(Pelvedor.Subscription entry);
        bool Contains(Pelvedor.Subscription entry);
        bool Contains(object value);
        void Clear();
        void Save();
    }
    internal enum GPSState
    {
        Disabled = 0,
        Paused = 1,
        Prompting = 2
    }
}

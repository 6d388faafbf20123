/*
 * Declares a request collection with add, remove, a current item, and total and pending counts.
 */
namespace A
{
    interface IRequestMap<T>
    {
        T Add(T request);
        T Remove(T request);
        T Current { get; set; }
        int Count { get; }
        int PendingCount { get; }
        void Clear();
    }
}

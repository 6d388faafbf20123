/*
 * Contract for an object that carries a settable request wrapped in VAQ.
 */
namespace A
{
    internal interface IRequestHolder<T>
    {
        VAQ<T> Request { get; set; }
    }
}

/*
 * Anything that exposes a settable request keyed by type T.
 */
namespace A
{
    interface IRequestHolder<T> {
        IRequest<T> Request { get; set; }
    }
}

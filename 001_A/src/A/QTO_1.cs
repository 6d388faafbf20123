/*
 * Delegate that turns an untyped input object into a typed result.
 */
namespace A
{
    internal delegate TResult QTO<TResult>(object input);
}

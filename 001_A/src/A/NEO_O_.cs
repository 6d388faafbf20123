/*
 * Delegate that is handed a CEO completion callback, through which the result, output bytes and
 * exception are delivered.
 */
namespace A
{
    internal delegate void NEO<TResult>(CEO<TResult> completedHandler);
}

/*
 * Delegate that produces a result from a file path and the REO request it accompanies.
 */
namespace A
{
    internal delegate TResult TTO<TId, TResult>(string filepath, REO<TId> request);
}

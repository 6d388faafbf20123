/*
 * Delegate that produces a result from input bytes and an REO request, and also returns a second
 * byte array through an out parameter.
 */
namespace A
{
    internal delegate TResult UTO<TId, TResult>(byte[] input, REO<TId> request, out byte[] compressed);
}

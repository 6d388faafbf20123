/*
 * Delegate that parses a result from bytes and a VAQ request, and also hands back a byte array
 * through the out parameter named compressed.
 */
namespace A
{
    internal delegate TResult CompressingResultParser<TRequest, TResult>(byte[] input, VAQ<TRequest> request, out byte[] compressed);
}

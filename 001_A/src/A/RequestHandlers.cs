/*
 * Handler signatures pairing a TLC request with either a file path or raw bytes.
 */
namespace A
{
    internal delegate TResult FileRequestHandler<TRequest, TResult>(string filepath, TLC<TRequest> request);

    internal delegate TResult ByteRequestHandler<TRequest, TResult>(byte[] input, TLC<TRequest> request);
}

/*
 * Delegate signatures that turn a cache request's response, given as bytes or as a file path, into
 * a typed result.
 */
namespace Pelvedor.Communication
{
    internal delegate TResult ResponseParser<TRequest, TResult> (byte[] input, ICacheRequest<TRequest> request);
    /// <summary>
    /// Besides the result, the parser returns a second byte array through the out parameter.
    /// </summary>
    internal delegate TResult CompressedResponseParser<TRequest, TResult> (byte[] input, ICacheRequest<TRequest> request, out byte[] compressed);
    internal delegate TResult FileResponseParser<TRequest, TResult> (string filepath, ICacheRequest<TRequest> request);
}

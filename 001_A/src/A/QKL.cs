/*
 * Delegate that decodes a byte array for a request into a typed result.
 */
namespace A
{
	internal delegate TResult ByteDecoder<TId, TResult>(byte[] input, IWebCallRequest<TId> request);
}

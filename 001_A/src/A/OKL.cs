/*
 * Delegate that decodes bytes for a request into a result and also hands back compressed bytes
 * through an out parameter.
 */
namespace A
{
	internal delegate TResult CompressingDecoder<TId, TResult>(byte[] input, IWebCallRequest<TId> request, out byte[] compressed);
}

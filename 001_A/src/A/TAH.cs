/*
 * Parses a raw response byte array for a request job into a result.
 */
using Pelvedor;

namespace A
{
	internal delegate TResult ResponseParser <T, TResult>(byte[] input, IRequestJob<T> request);
}

/*
 * Declares delegates that parse a byte response together with its request, and serialize input to
 * bytes.
 */
namespace A
{
    internal delegate TResult ByteResponseParser<TRequest, TResult>(byte[] input, VEJ<TRequest> request);


    internal delegate byte[] RequestSerializer<TInput>(TInput input);
}

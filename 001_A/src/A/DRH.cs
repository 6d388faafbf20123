/*
 * Given a fallback result and the request, produces the result to use.
 */
namespace A
{
    using System.Collections.Generic;
    delegate TResult FallbackProvider<T, TResult>(TResult fallback, IRequest<T> request);
}

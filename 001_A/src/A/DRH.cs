namespace A
{
    using System.Collections.Generic;
    delegate TResult ResponseParser<T, TResult>(byte[] input, IRequest<T> request);
    delegate T ObjectConverter<T>(object input);
    delegate byte[] Serializer<T>(T input);
    /// <summary>
    /// Receives the fallback value plus the request, so it can decide per request.
    /// </summary>
    delegate TResult FallbackProvider<T, TResult>(TResult fallback, IRequest<T> request);
    delegate IList<TItem> ListSelector<T, TItem>(T dataObject);
}

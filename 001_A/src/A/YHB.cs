namespace A
{
    /// <summary>
    /// Declares a function shape that builds a result from a file path and a cache request.
    /// </summary>
    delegate TResult YHB<T, TResult>(string filepath, Pelvedor.ICacheRequest<T> request);
}

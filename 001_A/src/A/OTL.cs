namespace A
{
    /// <summary>
    /// Function type for convertion of a file at a path in the filesystem to an instance of TResult
    /// </summary>
    /// <typeparam name="TId">Type of the request ID</typeparam>
    /// <typeparam name="TResult">Expected result value</typeparam>
    /// <param name="filepath">Path to the file on the disk</param>
    /// <param name="request">The request</param>
    /// <returns>Instance of TResult containing the data in the file</returns>
    internal delegate TResult FileConverter<TId, TResult>(string filepath, IRequest<TId> request);
}

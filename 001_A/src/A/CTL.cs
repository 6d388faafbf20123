namespace A {
    /// <summary>
    /// Function type for conversion of an array of bytes to an instance of TResult
    /// </summary>
    /// <typeparam name="TId">Type of the request ID</typeparam>
    /// <typeparam name="TResult">Expected return type</typeparam>
    /// <param name="input">Array of bytes</param>
    /// <param name="request">the request</param>
    /// <returns>Instance of TResult containing the data in input</returns>
    internal delegate TResult BytesConverter<TId, TResult>(byte[] input, IRequest<TId> request);
}

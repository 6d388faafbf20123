namespace A
{
    /// <summary>
    /// Interface for all data loading code
    /// </summary>
    /// <typeparam name="T">The expected result value of the data. MonoTouch will warn if Arrays are expected here.</typeparam>
    internal interface IDataLoader<T>
    {
        /// <summary>
        /// Request that loads the data.
        /// </summary>
        IRequest<T> Request { get; set; }
    }
}

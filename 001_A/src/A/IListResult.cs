namespace A
{
    /// <summary>
    /// Interface for a result object that looks like a list
    /// </summary>
    /// <typeparam name="T">The type of items in the list</typeparam>
    internal interface IListResult<T>
    {
        /// <summary>
        /// Adds one item to the result.
        /// </summary>
        void Add(T item);
    }
}

using System.Collections.Generic;
using A;

namespace A {
    /// <summary>Represents a function to be called when the task list has changed.</summary>
    internal delegate void TasksChangedHandler();

    /// <summary>Represents a function that starts a web API request.</summary>
    /// <typeparam name="TValue">The type of the request.</typeparam>
    /// <param name="completedHandler">The function to call when the request has completed.</param>
    internal delegate void WebApiRequestAction<TValue>(WebApiRequestCompleted<TValue> completedHandler);

    /// <summary>
    ///     Represents a function to be called to obtain a collection containing the records
    ///     that are nested to the given data object.
    /// </summary>
    /// <typeparam name="TDataObject">The type of the data object.</typeparam>
    /// <typeparam name="TOut">The type of the objects returned by this function.</typeparam>
    /// <param name="dataObject">The data object for which the nested records should be returned.</param>
    /// <returns>
    ///     An <see cref="IList{TOut}"/> containing all entities that are nested to the given
    ///     data object, or empty if there are no such entities.
    /// </returns>
    internal delegate IList<TOut> NestedRecordsProvider<TDataObject, TOut>(TDataObject dataObject);

    /// <summary>
    /// Integer values are fixed explicitly, so renumbering members would change the meaning of any
    /// stored or exchanged value.
    /// </summary>
    internal enum PathKind
    {
        None = 0,
        Directory = 1,
        File = 2,
        Volume = 3
    }

    /// <summary>
    /// Operation is 0, so a default-initialized value means Operation rather than Filter.
    /// </summary>
    internal enum FilterKind
    {
        Operation = 0,
        Filter = 1
    }

}

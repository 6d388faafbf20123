namespace A
{
    using System;

    /// <summary>
    /// The result comes back through the callback as a value and an Exception together, not as a
    /// return value.
    /// </summary>
    internal delegate void AsyncOperation<T>(Action<T, Exception> onCompleted);
}

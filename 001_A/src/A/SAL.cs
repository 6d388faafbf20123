namespace A
{
    /// <summary>
    /// Action delegate to return a value asynchronously
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="onCompleted"></param>
    internal delegate void AsyncValueProvider<T>(System.Action<T, System.Exception> onCompleted);
}

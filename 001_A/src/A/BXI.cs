namespace A
{
  /// <summary>
  /// Starts work that reports a result or an exception through its one callback.
  /// </summary>
  internal delegate void BXI<I>(System.Action<I, System.Exception> onCompleted);
}

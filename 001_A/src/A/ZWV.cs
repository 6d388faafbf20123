namespace A
{
  /// <summary>
  /// Two members, numbered 0 and 1.
  /// </summary>
  internal enum ZWV
  {
    I,
    V
  }
}

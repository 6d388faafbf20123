namespace A
{
  /// <summary>
  /// Produces a byte array from one input value.
  /// </summary>
  internal delegate byte[] IXI<I>(I input);
}

namespace A
{
  /// <summary>
  /// Four members, numbered 0 to 3 by declaration order, so reordering changes their values.
  /// </summary>
  internal enum BTV
  {
    I,
    V,
    J,
    R
  }
}

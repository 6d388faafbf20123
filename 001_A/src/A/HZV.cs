namespace A
{
  /// <summary>
  /// Five members, numbered 0 to 4 by declaration order.
  /// </summary>
  internal enum HZV
  {
    I,
    V,
    J,
    R,
    Y
  }
}

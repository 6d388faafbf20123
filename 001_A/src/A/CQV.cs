namespace A
{
  /// <summary>
  /// Eight members, numbered 0 to 7 by declaration order.
  /// </summary>
  internal enum CQV
  {
    I,
    V,
    J,
    R,
    Y,
    G,
    H,
    N
  }
}

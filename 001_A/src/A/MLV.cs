namespace A
{
  /// <summary>
  /// Five members, numbered 0 to 4.
  /// </summary>
  internal enum MLV
  {
    I,
    V,
    J,
    R,
    Y
  }
}

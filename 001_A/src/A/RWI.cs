namespace A {
  /// <summary>
  /// Takes a Style.
  /// </summary>
  internal interface RWI {
    void I(Pelvedor.Style I);
  }
}

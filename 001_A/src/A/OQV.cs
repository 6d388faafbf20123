namespace A
{
  /// <summary>
  /// J has two overloads, one taking SQV and one taking object.
  /// </summary>
  interface OQV
  {
    void I(SQV I);
    void V(SQV I);
    bool J(SQV I);
    bool J(object I);
    void R();
    void Y();
  }
}

namespace A {
  internal interface UOV {
    /// <summary>
    /// U is overloaded for ZOV and for object.
    /// </summary>
    void H(ZOV I);
    void R(ZOV I);
    bool U(ZOV I);
    bool U(object I);
    void Z();
    void N();
  }
}

namespace A
{
  interface DPV
  {
    void I(Pelvedor.PropertyBag I);
    void V();
    void J();
    void R();
    void Y(string I);
    void G();
  }
}

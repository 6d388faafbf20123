namespace A
{
  interface DPV
  {
    void I(VDV I);
    void V();
    void J();
    void R();
    void Y(string I);
    void G();
  }
}

namespace A
{
  interface XZV<T0>
  {
    T0 I(T0 I);
    T0 V(T0 I);
    T0 J { get; set; }
    int R { get; }
    int Y { get; }
    void G();
  }
}

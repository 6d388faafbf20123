/*
 * Interface with methods taking a Pelvedor.Subscription, two bool checks and two parameterless
 * calls.
 */
namespace A
{
  interface OQV
  {
    void I(Pelvedor.Subscription I);
    void V(Pelvedor.Subscription I);
    bool J(Pelvedor.Subscription I);
    bool J(object I);
    void R();
    void Y();
  }
}

/*
 * Contract over Pelvedor.Subscription values: H and R take one, the U overloads test a
 * Subscription or any object, and two methods take no arguments.
 */
namespace A {
  internal interface UOV {
    void H(Pelvedor.Subscription I);
    void R(Pelvedor.Subscription I);
    bool U(Pelvedor.Subscription I);
    bool U(object I);
    void Z();
    void N();
  }
}

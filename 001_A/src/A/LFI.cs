/*
 * Generic contract with one void method, HSV, that receives a single item of type I.
 */
namespace A {
  internal interface LFI<I> {
    void HSV(I item);
  }
}

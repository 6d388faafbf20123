/*
 * Contract with a single FI method that maps one object to another object.
 */
namespace A {
  internal interface PVV {
    object FI(object I);
  }
}

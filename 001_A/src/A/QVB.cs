/*
 * Single-method contract whose Refresh takes no arguments and returns nothing.
 */
namespace A {
  internal interface QVB {
    void Refresh();
  }
}

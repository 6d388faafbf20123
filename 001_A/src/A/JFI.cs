/*
 * Three-member enum starting at zero, so V is 1 and G is 2 by implicit increment.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Pelvedor;

namespace A{
  internal enum JFI{
    I= 0, V, G
  }
}

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A {
  /// <summary>
  /// Takes an ApplicationInfo or no argument.
  /// </summary>
  internal interface FCI {
    void I(global::Pelvedor.ApplicationInfo I);
    void V ();
  }
}

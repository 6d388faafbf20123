/*
 * Declares BCI, a contract of two parameterless void methods, CEV and MVV.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;

using Pelvedor;

namespace A {
  internal interface BCI {
    void CEV();
    void MVV();
  }
}

/*
 * Declares a single parameterless DoUnwireEvents method, so callers can invoke it on any
 * implementer through this interface without knowing the concrete type.
 */
using Android.Content.PM;
using Android.Content;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A {
  internal interface LXI {
    void DoUnwireEvents();
  }
}

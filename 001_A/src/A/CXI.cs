/*
 * Declares a contract that holds a settable object V and a Pelvedor control data binding, with
 * three boolean queries, one string query and three parameterless Action events.
 */
using System;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace A {
  internal interface CXI {
    Object V { get; set;}

    global::Pelvedor.IControlDataBinding I { get; set;}
    bool G ();
    bool T ();
    bool J ();
    String O ();

    event Action W;

    event Action Q;

    event Action Y;
  }
}

/*
 * Declares a contract that returns Android ViewGroups by int index or from an optional parent,
 * with a settable CurrentIndex and H returning a list of them.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Hardware;
using Android.Views;
using Android.Views.Animations;

namespace A {
  internal interface DYV {
    int O { get;}
    /// <summary>
    /// The defaults null and -1 are bound at call sites that go through this interface.
    /// </summary>
    ViewGroup W(ViewGroup I= null,int V= -1);
    ViewGroup Q(int I);
    ViewGroup Y(int I);
    int CurrentIndex { get; set;}
    List<ViewGroup> H(int I);
  }
}

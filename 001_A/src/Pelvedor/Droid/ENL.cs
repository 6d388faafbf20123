/*
 * Subclass of UNL that adds only its two constructors.
 */
namespace Pelvedor.Droid {
  using System;

  internal sealed class ENL: UNL {
    public ENL (IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership) {}

    public ENL() {}
  }
}

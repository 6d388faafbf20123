using Android.App;
using System;
using Pelvedor.Scripting;
namespace A
{
  /// <summary>
  /// Forwards the converted value to the given callback.
  /// </summary>
  sealed class CJV:UJV
  {
    private System.Action<ControlProxy, object, bool> gcq;
    public CJV(ControlProxy I, OGV V, System.Action<ControlProxy, object, bool> J) : base(I, V)
    {
      // J is checked when the binding is built (Arg.NotNull, as ValueChangedBinding), so I and V call it without a
      // null check.
      global::Pelvedor.Arg.NotNull(J);
      this.gcq = J;
    }
    public override void I(object I)
    {
      gcq(J, gcm.I(I), false);
    }
    public override void V(object I)
    {
      gcq(J, gcm.I(I), true);
    }
  }
}

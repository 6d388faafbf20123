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
    public CJV(ControlProxy I, OGV V, System.Action<ControlProxy, object, bool> J) : base(I, V)
    {
      // J goes through MPV.I before it is stored.
      MPV.I(J);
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

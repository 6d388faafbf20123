using Android.App;
using Pelvedor.Scripting;
namespace A
{
  sealed class OJV:UJV
  {
    public OJV(ControlProxy I, OGV V, OGV J, OGV R) : base(I, V)
    {
      this.gcn = J;
      this.gco = R;
    }
    public override void V(object I)
    {
    }
    public override void I(object I)
    {
      FZ a = J.View as FZ;
      if ((object)a != null)
      {
        double? b = IJV.jwu(gcm.I(I));
        double? c = IJV.jwu(gcn.I(I));
        // Both numbers must have a value; if either conversion yields null, NN is not called.
        if (b.HasValue)
          if (c.HasValue)
            a.NN(b.Value, c.Value, QHV.I(IJV.jwo(gco.I(I)), string.Empty), string.Empty, true);
      }
    }
  }
}

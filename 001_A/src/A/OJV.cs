using Android.App;
using Pelvedor.Scripting;
namespace A
{
  /// <summary>
  /// Moves a DWMapView to coordinates taken from three values.
  /// </summary>
  sealed class OJV:UJV
  {
    private OGV gcn;
    private OGV gco;
    public OJV(ControlProxy I, OGV V, OGV J, OGV R) : base(I, V)
    {
      this.gcn = J;
      this.gco = R;
    }
    /// <summary>
    /// Intentionally does nothing here.
    /// </summary>
    public override void V(object I)
    {
    }
    /// <summary>
    /// Acts only when the view is a DWMapView and both coordinates convert to numbers; otherwise nothing
    /// is called.
    /// </summary>
    public override void I(object I)
    {
      Pelvedor.DWMapView a = J.View as Pelvedor.DWMapView;
      // Comparing as object avoids any overloaded equality operator.
      if ((object)a != null)
      {
        double? b = global::MitaDex.Global.DBDoubleNull(gcm.I(I));
        double? c = global::MitaDex.Global.DBDoubleNull(gcn.I(I));
        if (b.HasValue)
          if (c.HasValue)
            a.AddAnnotation(b.Value, c.Value, Pelvedor.BasicExtensions.OrWhenNullOrEmpty(global::MitaDex.Global.DBString(gco.I(I)), string.Empty), string.Empty, true);
      }
    }
  }
}

namespace A
{

  internal sealed class RAN : PAN
  {
    public RAN(Pelvedor.Scripting.ControlProxy control, WVN visibleBinding)
      : base(control, visibleBinding)
    {
    }

    /// <summary>
    /// Latitude goes to the base binding; longitude is held separately in gbv.
    /// </summary>
    public RAN(Pelvedor.Scripting.ControlProxy control, WVN latitude, WVN longitude)
      : base(control, latitude)
    {
      gbv = longitude;
    }

    public override void OnCreate(object context)
    {

    }
    public override void OnPostBindValue(object context) 
    {
      Pelvedor.DWLocationControl map = O.View as Pelvedor.DWLocationControl;
      if (map != null)
      {
        if (map.Mode == Pelvedor.DWLocationControl.LocationMode.Address)
        {
          string address = global::MitaDex.Global.DBString(gbs.G(context));
          // A null or empty address leaves the map where it is.
          if (!string.IsNullOrEmpty(address))
          {
            map.AddAddressLocation(address);
          }
        }
        else
        {
          var lat = global::MitaDex.Global.DBDoubleNull(gbs.G(context));
          var lng = global::MitaDex.Global.DBDoubleNull(gbv.G(context));
          // The map moves only when both coordinates have values.
          if (lat.HasValue)
          {
            if (lng.HasValue)
              map.AddDraggableAnnotation(lat.Value, lng.Value);
          }
        }
      }
    }

  }


}

/*
 * Pushes bound location values into the control's AL view after each value bind: an address string
 * when its bas is YQ.Address, otherwise a coordinate pair.
 */
namespace A
{

  internal sealed class RAN : PAN
  {
    public RAN(Pelvedor.Scripting.ControlProxy control, WVN visibleBinding)
      : base(control, visibleBinding)
    {
    }

    /// <summary>
    /// The base binding serves as latitude, and gbv holds the longitude binding.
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
      // Views of any other type are left untouched.
      AL map = O.View as AL;
      if (map != null)
      {
        if (map.bas == AL.YQ.Address)
        {
          string address = GAN.jvr(gbs.G(context));
          if (!string.IsNullOrEmpty(address))
          {
            map.PP(address);
          }
        }
        else
        {
          var lat = GAN.jvx(gbs.G(context));
          var lng = GAN.jvx(gbv.G(context));
          // Nothing is sent unless both coordinates have values.
          if (lat.HasValue)
          {
            if (lng.HasValue)
              map.RP(lat.Value, lng.Value);
          }
        }
      }
    }

  }


}

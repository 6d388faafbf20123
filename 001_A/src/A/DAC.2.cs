/*
 * Pins a titled point on a map view: A reads latitude, longitude and title from a value through
 * three sources, then calls YK only when the view is a YP and both coordinates resolve.
 */
using System;

namespace A
{
	internal sealed partial class DAC : CAC
	{
		public DAC(Pelvedor.Scripting.ControlProxy proxy, FDC latitudeSource, FDC longitudeSource, FDC titleSource) : base(proxy, latitudeSource)
		{
			this.fwy = longitudeSource;
			this.fwz = titleSource;
		}

		/// <summary>
		/// Left empty, so B never changes the map.
		/// </summary>
		public override void B(object value)
		{
		}

		public override void A(object value)
		{
			YP mapView = this.C.View as YP;
			if (mapView != null)
			{
				Nullable<double> latitude = PZB.jql(this.fwx.A(value));
				Nullable<double> longitude = PZB.jql(this.fwy.A(value));
				if (latitude.HasValue)
				{
					if (longitude.HasValue)
					{
						string text = PZB.jqf(this.fwz.A(value));
						string title = JFC.A(text, string.Empty);
						mapView.YK(latitude.Value, longitude.Value, title, string.Empty, true);
					}
				}
			}
		}
	}
}

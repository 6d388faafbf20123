/*
 * Each time D runs, reads latitude, longitude and title from the bound data. If the view is a VZ
 * and both coordinates convert to values, it hands them to the view's LR; otherwise it does
 * nothing.
 */
using System;
using KPGH=Pelvedor.Scripting.ControlProxy;

namespace A
{
	internal sealed class MapMarkerBinding:global::A.EMH
	{
		public MapMarkerBinding(KPGH proxy,LCH latitudeBinding,LCH longitudeBinding,LCH titleBinding):base(proxy,latitudeBinding)
		{
			gcn=longitudeBinding;
			gco=titleBinding;
		}
		public override void I(object data)
		{
		}
		public override void D(object data)
		{
			var mapView=H.View as VZ;
			if(mapView!=null)
			{
				var latitude=IMH.jwu(gcm.D(data));
				var longitude=IMH.jwu(gcn.D(data));
				if(latitude.HasValue)
				{
					if(longitude.HasValue)
					{
						mapView.LR(latitude.Value,longitude.Value,FXH.D(IMH.jwo(gco.D(data)),string.Empty),string.Empty,true);
					}
				}
			}
		}
	}
}

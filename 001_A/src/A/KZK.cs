/*
 * Evaluates latitude, longitude and zoom expressions against a context and hands the position to
 * the control's view when that view is an SW.
 */
using System;
using Pelvedor.Scripting;

namespace A
{
	internal sealed class KZK: RZK
	{
		public KZK(ControlProxy pr, ZLK latitude, ZLK longitude, ZLK zoomLevel): base(pr, latitude)
		{
			gaq = longitude;
			gar = zoomLevel;
		}

		public override void R(Object cf)
		{
		}

		public override void Q(Object cf)
		{
			var readContext = Z.View as SW;

			if(readContext != null)
			{
				var lat = TKK.juq(gap.Q(cf));
				var lon = TKK.juq(gaq.Q(cf));

				// Skips the call if either coordinate has no value.
				if(lat.HasValue && lon.HasValue)
				{
					readContext.FS(lat.Value, lon.Value, FYK.Q(TKK.juk(gar.Q(cf)), String.Empty), String.Empty, true);
				}
			}
		}
	}
}

/*
 * Shows a point on a DP view built from latitude, longitude and title values evaluated against a
 * context.
 */
using System;
using System.CodeDom.Compiler;
using Pelvedor.Scripting;

namespace A
{
	internal sealed partial class IYB : HYB
	{
		public IYB(ControlProxy control, KBC latitude, KBC longitude, KBC title)
			: base(control, latitude)
		{
			fph = longitude;
			fpi = title;
		}

		public override void B(object context)
		{
		}

		public override void A(object context)
		{
			// A control whose view is not a DP is silently left alone.
			DP view = base.C.View as DP;
			if (view != null)
			{
				double? latitude = UXB.jgv(fpg.A(context));
				double? longitude = UXB.jgv(fph.A(context));
				// Both coordinates must convert to numbers, otherwise nothing is shown.
				if (!(!latitude.HasValue || !longitude.HasValue))
				{
					view.VK(latitude.Value, longitude.Value, MDC.A(UXB.jgp(fpi.A(context)), global::System.String.Empty), global::System.String.Empty, true);
				}
			}
		}
	}
}

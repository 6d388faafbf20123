/*
 * For each item, reads two nullable doubles through SXB.jgl and a label through SXB.jgf and KDC.A,
 * then passes them to a BP view's VK; B ignores items.
 */
namespace Pelvedor.Scripting
{
	internal sealed class GYB : FYB
	{
		public GYB(Pelvedor.Scripting.ControlProxy control, IBC firstSource, IBC secondSource, IBC labelSource)
			: base(control, firstSource)
		{
			this.fpf = secondSource;
			this.fpg = labelSource;
		}

		public override void B(object item)
		{
		}

		public override void A(object item)
		{
			BP view = base.C.View as BP;
			if (view != null)
			{
				double? firstValue = SXB.jgl(this.fpe.A(item));
				double? secondValue = SXB.jgl(this.fpf.A(item));
				// Items missing either number are skipped, as is everything when the view is not a
				// BP.
				if (firstValue.HasValue)
				{
					if (secondValue.HasValue)
					{
						view.VK(firstValue.Value, secondValue.Value, KDC.A(SXB.jgf(this.fpg.A(item)), string.Empty), string.Empty, true);
					}
				}
			}
		}
	}
}

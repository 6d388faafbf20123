using Pelvedor;
using Pelvedor.Scripting;


namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal sealed class OBA : Pelvedor.Scripting.ControlProxy
	{
		public OBA (VQ control) : base (control)
		{
		}
		
		public VQ J { get { return this.view as VQ; } }
		
		public override string Value
		{
			get { return WWA.amu(J.HHA); }
			// The setter narrows to float through double, so precision beyond float is lost on a
			// round trip.
			set { J.HHA = (float)(double)WWA.anb(value); }
		}
	}
}

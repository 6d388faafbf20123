/*
 * Script proxy for a DWRatingControl. Value exposes the rating as a string: reads convert it with
 * DBString, and writes convert with DBDouble, then float.
 */
using Pelvedor;
using Pelvedor.Scripting;


namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal sealed class OBA : Pelvedor.Scripting.ControlProxy
	{
		public OBA (DWRatingControl control) : base (control)
		{
		}
		
		public DWRatingControl J { get { return this.view as DWRatingControl; } }
		
		public override string Value
		{
			get { return global::MitaDex.Global.DBString(J.Rating); }
			set { J.Rating = (float)(double)global::MitaDex.Global.DBDouble(value); }
		}
	}
}

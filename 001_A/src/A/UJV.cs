using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as CJV and OJV (copies of Pelvedor.ValueChangedBinding and MapValueAssignment) name it:
	/// <see cref="Pelvedor.ControlAssignment"/> with its members renamed (J the control, gcm the bound expression,
	/// I the run, V the run in measure mode). The framework's Execute and ExecuteForMeasureMode hand on to I and V.
	/// </summary>
	internal abstract class UJV : Pelvedor.ControlAssignment
	{
		protected UJV(ControlProxy control, OGV context) : base(control, context)
		{
		}

		public ControlProxy J
		{
			get { return Control; }
		}

		protected OGV gcm
		{
			get { return (OGV)value; }
		}

		public abstract void I(object context);

		public abstract void V(object context);

		public override void Execute(object context)
		{
			I(context);
		}

		public override void ExecuteForMeasureMode(object context)
		{
			V(context);
		}
	}
}

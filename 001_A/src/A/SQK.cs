using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as WQK, PQK, YQK, DQK and CQK (copies of VisibilityAssignment, MapValueAssignment,
	/// CustomControlAssignment and ControlValueAssignment) name it: <see cref="Pelvedor.ControlAssignment"/> with its
	/// members renamed (Q the control, gbs the bound expression, gbv a second one, T the run, G the run in measure
	/// mode). The framework's Execute and ExecuteForMeasureMode hand on to T and G.
	/// </summary>
	internal abstract class SQK : Pelvedor.ControlAssignment
	{
		protected DVK gbv;

		protected SQK(ControlProxy control, DVK context) : base(control, context)
		{
		}

		public ControlProxy Q
		{
			get { return Control; }
		}

		protected DVK gbs
		{
			get { return (DVK)value; }
		}

		public abstract void T(object value);

		public abstract void G(object value);

		public override void Execute(object context)
		{
			T(context);
		}

		public override void ExecuteForMeasureMode(object context)
		{
			G(context);
		}
	}
}

using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as TextValueBinding (a copy of Pelvedor.ControlValueAssignment) names it:
	/// <see cref="Pelvedor.ControlAssignment"/> with its members renamed (G the control, Q the bound expression,
	/// U the run, H the run in measure mode). The framework's Execute and ExecuteForMeasureMode hand on to U and H.
	/// </summary>
	internal abstract class UXA : Pelvedor.ControlAssignment
	{
		protected UXA(ControlProxy control, LNA context) : base(control, context)
		{
		}

		public ControlProxy G
		{
			get { return Control; }
		}

		protected LNA Q
		{
			get { return (LNA)value; }
		}

		public abstract void U(object source);

		public abstract void H(object source);

		public override void Execute(object context)
		{
			U(context);
		}

		public override void ExecuteForMeasureMode(object context)
		{
			H(context);
		}
	}
}

using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as DPB and FPB (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment, and of
	/// their map and callback siblings) name it: <see cref="Pelvedor.ControlAssignment"/> with its members renamed
	/// (C the control, cwm the bound expression, A the run, B the run in measure mode). The framework's Execute
	/// and ExecuteForMeasureMode hand on to A and B.
	/// </summary>
	internal abstract class BPB : Pelvedor.ControlAssignment
	{
		protected BPB(ControlProxy control, MSB context) : base(control, context)
		{
		}

		public ControlProxy C
		{
			get { return Control; }
		}

		protected MSB cwm
		{
			get { return (MSB)value; }
		}

		public abstract void A(object value);

		public abstract void B(object value);

		public override void Execute(object context)
		{
			A(context);
		}

		public override void ExecuteForMeasureMode(object context)
		{
			B(context);
		}
	}
}

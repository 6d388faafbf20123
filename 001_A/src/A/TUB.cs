using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as ControlValueBinding and ControlVisibilityBinding (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment, and of
	/// their map and callback siblings) name it: <see cref="Pelvedor.ControlAssignment"/> with its members renamed
	/// (C the control, dge the bound expression, A the run, B the run in measure mode). The framework's Execute
	/// and ExecuteForMeasureMode hand on to A and B.
	/// </summary>
	internal abstract class TUB : Pelvedor.ControlAssignment
	{
		protected TUB(ControlProxy control, IExpression context) : base(control, context)
		{
		}

		public ControlProxy C
		{
			get { return Control; }
		}

		protected IExpression dge
		{
			get { return value; }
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

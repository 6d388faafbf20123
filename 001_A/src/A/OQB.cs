using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as SetValueAction and SetVisibleAction (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment, and of
	/// their map and callback siblings) name it: <see cref="Pelvedor.ControlAssignment"/> with its members renamed
	/// (C the control, day the bound expression, A the run, B the run in measure mode). The framework's Execute
	/// and ExecuteForMeasureMode hand on to A and B.
	/// </summary>
	internal abstract class OQB : Pelvedor.ControlAssignment
	{
		protected OQB(ControlProxy control, IExpression context) : base(control, context)
		{
		}

		public ControlProxy C
		{
			get { return Control; }
		}

		protected IExpression day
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

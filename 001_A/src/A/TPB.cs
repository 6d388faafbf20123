using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as VPB, XPB, UPB and WPB (copies of Pelvedor.ControlValueAssignment and VisibilityAssignment, and of
	/// their map and callback siblings) name it: <see cref="Pelvedor.ControlAssignment"/> with its members renamed
	/// (C the control, cxv the bound expression, A the run, B the run in measure mode). The framework's Execute
	/// and ExecuteForMeasureMode hand on to A and B.
	/// </summary>
	internal abstract class TPB : Pelvedor.ControlAssignment
	{
		protected TPB(ControlProxy control, USB context) : base(control, context)
		{
		}

		public ControlProxy C
		{
			get { return Control; }
		}

		protected USB cxv
		{
			get { return (USB)value; }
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

using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as XVJ and RVJ.2 (copies of Pelvedor.ValueChangedBinding and MapValueAssignment) name it:
	/// <see cref="Pelvedor.ControlAssignment"/> with its members renamed (V the control, gbk the bound expression,
	/// O the run, J the run in measure mode). The framework's Execute and ExecuteForMeasureMode hand on to O and J.
	/// </summary>
	internal abstract class CVJ : Pelvedor.ControlAssignment
	{
		protected CVJ(ControlProxy control, RRJ context) : base(control, context)
		{
		}

		public ControlProxy V
		{
			get { return Control; }
		}

		protected RRJ gbk
		{
			get { return (RRJ)value; }
		}

		public abstract void O(object context);

		public abstract void J(object context);

		public override void Execute(object context)
		{
			O(context);
		}

		public override void ExecuteForMeasureMode(object context)
		{
			J(context);
		}
	}
}

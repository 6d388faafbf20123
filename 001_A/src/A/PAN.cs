using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A control binding as TAN, RAN and KAN (copies of ControlValueAssignment, MapValueAssignment and
	/// VisibilityAssignment) name it: <see cref="Pelvedor.ControlAssignment"/> with its members renamed (O the
	/// control, gbs the bound expression, gbv a second one, OnPostBindValue the run, OnCreate the run in measure
	/// mode). The framework's Execute and ExecuteForMeasureMode hand on to them.
	/// </summary>
	internal abstract class PAN : Pelvedor.ControlAssignment
	{
		protected WVN gbv;

		protected PAN(ControlProxy control, WVN context) : base(control, context)
		{
		}

		public ControlProxy O
		{
			get { return Control; }
		}

		protected WVN gbs
		{
			get { return (WVN)value; }
		}

		public abstract void OnPostBindValue(object context);

		public abstract void OnCreate(object context);

		public override void Execute(object context)
		{
			OnPostBindValue(context);
		}

		public override void ExecuteForMeasureMode(object context)
		{
			OnCreate(context);
		}
	}
}

using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// A control binding as MapMarkerBinding and ValueChangedBinding (copies of MapValueAssignment and
	/// CustomControlAssignment) name it: <see cref="ControlAssignment"/> with its members renamed
	/// (ControlProxy the control, _boundControlBindable the bound value, Invoke the run, InvokePortrait
	/// the run in measure mode). The framework's Execute and ExecuteForMeasureMode hand on to them.
	/// </summary>
	internal abstract class ControlBinding : ControlAssignment
	{
		protected ControlBinding(ControlProxy controlProxy, IBindableString boundControlBindable) : base(controlProxy, boundControlBindable)
		{
		}

		public ControlProxy ControlProxy
		{
			get { return Control; }
		}

		protected IBindableString _boundControlBindable
		{
			get { return (IBindableString)value; }
		}

		public abstract void Invoke(object currentValue);

		public abstract void InvokePortrait(object currentValue);

		public override void Execute(object context)
		{
			Invoke(context);
		}

		public override void ExecuteForMeasureMode(object context)
		{
			InvokePortrait(context);
		}
	}
}

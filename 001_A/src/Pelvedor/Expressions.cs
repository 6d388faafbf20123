/*
 * Binds script expressions to a control. ControlAssignment keeps the target ControlProxy beside
 * the inherited value expression. MapValueAssignment reads that value as latitude and adds a
 * titled annotation at the evaluated coordinates when the control's view is a DWMapView.
 */
namespace Pelvedor
{
	using Scripting;
	using Pelvedor;
	using Pelvedor.Expressions;
	using Pelvedor.Services;
	using MitaDex;

	abstract class ControlAssignment : Assignment
	{
		private ControlProxy control;
		public ControlProxy Control => control;
		/// <summary>
		/// Replaces both the target and the value expression, so one instance can be pointed at
		/// another control and expression.
		/// </summary>
		public void Update(ControlProxy control, IExpression value)
		{
			this.control = control;
			this.value = value;
		}

		public ControlAssignment(ControlProxy control, IExpression value) : base(value)
		{
			this.control = control;
		}
	}

	class MapValueAssignment : ControlAssignment
	{
		private IExpression lngExpression;
		private IExpression titleExpression;
		public MapValueAssignment(ControlProxy control, IExpression latExpression, IExpression lngExpression, IExpression titleExpressions) : base(control, latExpression)
		{
			this.lngExpression = lngExpression;
			this.titleExpression = titleExpressions;
		}
		public override void ExecuteForMeasureMode(object context)
		{
		}
		public override void Execute(object context)
		{
			var view = this.Control.View;
			var map = view as DWMapView;
			if (map != null)
			{

				var lat = Global.DBDoubleNull(this.value.Evaluate(context));
				var lng = Global.DBDoubleNull(this.lngExpression.Evaluate(context));
				// Nothing is added unless both latitude and longitude convert to doubles; a null
				// or empty title becomes an empty string.
				if (lat != null && lng != null)
				{
					map.AddAnnotation(lat.Value, lng.Value, this.titleExpression.Evaluate(context).DBString().OrWhenNullOrEmpty(string.Empty), string.Empty, true);
				}
			}
		}
	}
}

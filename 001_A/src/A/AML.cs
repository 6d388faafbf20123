using System;
using Pelvedor.Scripting;

namespace A
{
	/// <summary>
	/// A binding attached to a control proxy. Rebind lets the same binding serve another control.
	/// </summary>
	internal abstract class ControlBinding : Binding
	{
		private ControlProxy _control;

		public ControlBinding(ControlProxy control, BindingExpression delegateobj) : base(delegateobj)
		{
			_control = control;
		}

		public ControlProxy Control { get { return _control; } }

		public void Rebind(ControlProxy control, BindingExpression delegateobj)
		{
			_control = control;
			this.Expression = delegateobj;
		}
	}

	internal sealed class MapLocationBinding : ControlBinding
	{
		private readonly BindingExpression _longitude;

		private readonly BindingExpression _text;

		/// <summary>
		/// Latitude is stored as the base Expression, and longitude and text are kept separately.
		/// </summary>
		public MapLocationBinding(ControlProxy control, BindingExpression latitude, BindingExpression longitude, BindingExpression text) : base(control, latitude)
		{
			_longitude = longitude;
			_text = text;
		}

		public override void Prepare(object owner)
		{
		}

		public override void SetData(object owner)
		{
			var map = this.Control.View as MapControlView;
			if (map != null)
			{
				var lat = this.Expression.Evaluate(owner).AsDouble();
				var lng = this._longitude.Evaluate(owner).AsDouble();
				// A marker is added only when both coordinates convert. Missing text becomes an
				// empty title.
				if (lat != null && lng != null)
				{
					map.AddMarker(lat.Value, lng.Value, this._text.Evaluate(owner).AsString().NormalizedText(String.Empty), String.Empty, true);
				}
			}
		}
	}
}

/*
 * Pushes bound data into a location picker. In address mode, one expression supplies an address
 * string. Otherwise, latitude and longitude expressions place a draggable marker. Measure passes
 * do nothing.
 */
using Android.Gms.Maps;
using Android.Graphics;
using Android.App;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Gms.Common;
using Java.IO;
using MitaDex;
using Pelvedor.Scripting;
using Pelvedor.Expressions;

namespace Pelvedor
{
	class LocationPickerAssignment : ControlAssignment
	{

		IExpression lngExpression;

		public LocationPickerAssignment(ControlProxy control, IExpression latExpression, IExpression lngExpression):base(control,latExpression)
		{
			this.lngExpression = lngExpression;
		}

		/// <summary>
		/// lngExpression is left unset here; Execute reads it only when the control is not in
		/// Address mode.
		/// </summary>
		public LocationPickerAssignment(ControlProxy control, IExpression addressExpression):base(control,addressExpression)
		{

		}

		public override void ExecuteForMeasureMode (object context)
		{

		}

		public override void Execute (object context)
		{
			var locationControl = Control.View as DWLocationControl;
			if (locationControl == null) return;

			if (locationControl.Mode == DWLocationControl.LocationMode.Address)
			{
				var address = Global.DBString(value.Evaluate(context));
				// Null or empty addresses add nothing.
				if (!string.IsNullOrEmpty(address))
					locationControl.AddAddressLocation(address);

				return;
			}

			var lat = Global.DBDoubleNull(value.Evaluate(context));
			var lng = Global.DBDoubleNull(this.lngExpression.Evaluate(context));

			// Both coordinates must convert to numbers; if either is null, no marker is added.
			if (lat.HasValue && lng.HasValue)
				locationControl.AddDraggableAnnotation(lat.Value, lng.Value);
		}
	}
}

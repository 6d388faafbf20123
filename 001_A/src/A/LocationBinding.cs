/*
 * Adds a map annotation from three bound values. The latitude comes from the source given to the
 * base constructor, and the longitude and label come from their own sources. Only A does any work;
 * B is empty.
 */
using Pelvedor.Controls;
using Xamarin.Forms;

namespace A
{
	#region Named type definitions
	#region Classes and Structures
	internal sealed class LocationBinding : EAC {
		#region Fields
		private HDC longitudeSource;
		private HDC labelSource;
		#endregion
		#region Constructors and Destructor
		public LocationBinding (Pelvedor.Scripting.ControlProxy proxy, HDC latitudeSource, HDC longitudeSource, HDC labelSource) : base(proxy, latitudeSource) {
			this.longitudeSource = longitudeSource;
			this.labelSource = labelSource;
		}
		#endregion
		#region Instance Methods
		public override void B (object context)
		{
		}
		public override void A (object context)
		{
			var view = C.View as global::Pelvedor.DWMapView;
			// Views that are not a DWMapView are left untouched.
			if(null != view) {
				double? latitude = global::MitaDex.Global.DBDoubleNull(fwn.A(context));
				double? longitude = global::MitaDex.Global.DBDoubleNull(longitudeSource.A(context));
				// Both coordinates must convert to non-null doubles; if either one is null, no
				// annotation is added.
				if(latitude.HasValue) {
					if(longitude.HasValue) {
						// A null or empty label becomes string.Empty. The fourth argument is
						// always empty, and the last argument is always true.
						view.AddAnnotation(latitude.Value, longitude.Value, global::Pelvedor.BasicExtensions.OrWhenNullOrEmpty(global::MitaDex.Global.DBString(labelSource.A(context)), string.Empty), string.Empty, true);
					}
				}
			}
		}
		#endregion
	}
	#endregion
	#endregion
}

/*
 * Adds an annotation to a map view. The base class is given the latitude expression, and this
 * class keeps the longitude and place-name expressions. When A runs, all three are evaluated
 * against its argument, and an annotation is added only when both coordinates come out as numbers.
 */
namespace A
{
    using Pelvedor.Scripting;

    sealed partial class UPB : TPB
    {
        private USB cxw;
        private USB cxx;

        public UPB(
            ControlProxy control,
            USB latitude,
            USB longitude,
            USB placeName) : base(control, latitude)
        {
            // Latitude has already gone to the base constructor, so only longitude and place name
            // are stored here.
            this.cxw = longitude;
            this.cxx = placeName;
        }

        /// <summary>
        /// B adds nothing, so only A can create annotations.
        /// </summary>
        public override void B(object arg)
        {
        }

        public override void A(object arg)
        {
            // Nothing happens unless the control's view is a DWMapView.
            global::Pelvedor.DWMapView map = this.C.View as global::Pelvedor.DWMapView;
            if (map != null)
            {
                var latitude = global::MitaDex.Global.DBDoubleNull(this.cxv.A(arg));
                var longitude = global::MitaDex.Global.DBDoubleNull(this.cxw.A(arg));
                // If either coordinate converts to null, the annotation is skipped rather than
                // placed at zero.
                if (latitude.HasValue && longitude.HasValue)
                {
                    var val = global::MitaDex.Global.DBString(this.cxx.A(arg));
                    // A null or empty name falls back to an empty string, and the second text
                    // argument is always empty.
                    map.AddAnnotation(latitude.Value, longitude.Value, global::Pelvedor.BasicExtensions.OrWhenNullOrEmpty(val, string.Empty), string.Empty, true);
                }
            }
        }
    }
}

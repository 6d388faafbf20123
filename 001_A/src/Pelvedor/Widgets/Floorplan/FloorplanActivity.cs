using System.Json;
using Android.Runtime;
using Android.Views;

namespace Pelvedor.Widgets.Floorplan
{
    /// <summary>
    /// Zoomable floor plan image loaded from the "map" property.
    /// </summary>
    [Widget("Floorplan")]
    class FloorplanActivity : WidgetBase { 

        public FloorplanActivity () : base (Resource.Layout.FloorplanView_7f0a003f, 2131231000)
        {
        }

        protected override void ActivityDidWire ()
        {
            base.ActivityDidWire ();

            var photo = this.FindView<DWImageView> (2131230921);

            // Zoom is limited to four times.
            photo.SetMaxZoom (4.0f);
            photo.EnableZoom ();
            photo.ImageUrl = this["map"];
        } 
    }
    
}

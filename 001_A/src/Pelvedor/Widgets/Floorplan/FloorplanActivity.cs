/*
 * Shows the image at the item's "map" URL in a zoomable image view, capped at four times
 * magnification, once the activity is wired.
 */
using System.Json;
using Android.Runtime;
using Android.Views;

namespace Pelvedor.Widgets.Floorplan
{
    [Widget("Floorplan")]
    class FloorplanActivity : WidgetBase { 

        public FloorplanActivity () : base (Resource.Layout.FloorplanView_7f0a003f, Resource.Id.pageContainerList)
        {
        }

        protected override void ActivityDidWire ()
        {
            base.ActivityDidWire ();

            var photo = this.FindView<DWImageView> (Resource.Id.photo_view_7f0800c9);

            photo.SetMaxZoom (4.0f);
            photo.EnableZoom ();
            photo.ImageUrl = this["map"];
        } 
    }
    
}

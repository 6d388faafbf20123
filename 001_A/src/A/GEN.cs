/*
 * Shows the image at this item's Url value in a zoomable image view, capped at four times
 * magnification, once the activity's views are wired.
 */
using Android.Widget;
using Pelvedor;

namespace A
{
    [CN("Floorplan")]
    internal sealed class GEN : OO
    {
        public GEN()
            : base(2130903103, 2131493001)
        {
        }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            DWImageView imageView = this.FindView<DWImageView>(2131493135);
            imageView.SetMaxZoom(4f);
            imageView.EnableZoom();
            imageView.ImageUrl = this["Url"];
        }
    }
}

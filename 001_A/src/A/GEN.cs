using Android.Widget;
using Pelvedor;

namespace A
{
    /// <summary>
    /// Floor plan image that can be zoomed up to four times its size.
    /// </summary>
    [CN("Floorplan")]
    internal sealed class GEN : OO
    {
        public GEN()
            : base(2130903103, 2131493001)
        {
        }

        protected override void HVL()
        {
            base.HVL();
            DWImageView imageView = this.SIN<DWImageView>(2131493135);
            imageView.SetMaxZoom(4f);
            imageView.OIN();
            // The URL is assigned after the zoom setup, so the image loads with the limits already
            // in place.
            imageView.ImageUrl = this["Url"];
        }
    }
}

/*
 * Shows the image at the widget's URL in a zoomable view, with zoom limited to four times.
 */
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	[Widget("Floorplan")]
	internal sealed class CFloorplanViewController : CViewController
	{
		public CFloorplanViewController () : base (
			Resource.Layout.FloorplanView,
			Resource.Id.HotPromotions_Background)
		{
		}

		protected override void LoadUI ()
		{
			base.LoadUI ();

			var imageView = this.FindView<DWImageView> (Resource.Id.photo_view);
			imageView.SetMaxZoom (4);
			imageView.EnableZoom ();
			imageView.ImageUrl = this [URLKey];
		}
	}
}

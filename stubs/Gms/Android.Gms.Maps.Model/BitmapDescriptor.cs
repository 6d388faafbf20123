// Stand-in for Google Play services' Android.Gms.Maps.Model.BitmapDescriptor: the image of a marker or overlay.
// It keeps the bitmap it was made from.
using Android.Graphics;

namespace Android.Gms.Maps.Model
{
	public sealed partial class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		internal Bitmap Bitmap { get; private set; }
	}
}

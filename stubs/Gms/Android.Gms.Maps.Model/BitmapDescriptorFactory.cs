// Stand-in for Google Play services' Android.Gms.Maps.Model.BitmapDescriptorFactory: makes marker images.
using System;
using Android.Graphics;

namespace Android.Gms.Maps.Model
{
	public sealed partial class BitmapDescriptorFactory : Java.Lang.Object
	{
		public static BitmapDescriptor FromBitmap(Bitmap image)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));
			return new BitmapDescriptor(image);
		}
	}
}

// Stand-in for Google Play services' Android.Gms.Maps.Projection (named in the maps-extensions binding's
// signatures; nothing here calls it).
namespace Android.Gms.Maps
{
	public sealed partial class Projection : Java.Lang.Object
	{
		internal Projection()
		{
		}
	}
}

// Stand-in for the Java class com.androidmapsextensions.impl.ExtendedMapFactory of the android-maps-extensions
// library, run in-process by the JNI stand-in: makes the extended map over a Play services map.
using Android.Content;
using Android.Gms.Maps;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/impl/ExtendedMapFactory")]
	internal static class ExtendedMapFactory
	{
		[Register("create", "(Lcom/google/android/gms/maps/GoogleMap;Landroid/content/Context;)Lcom/androidmapsextensions/GoogleMap;", "")]
		public static ExtendedMap Create(GoogleMap map, Context context)
		{
			return new ExtendedMap(map);
		}
	}
}

// Stand-in for the Java class com.androidmapsextensions.MarkerOptions of the android-maps-extensions library, run
// in-process by the JNI stand-in: the Play services marker options the extended map adds a marker with.
using Android.Gms.Maps.Model;
using Android.Runtime;

namespace MapsExtensionsJava
{
	[JavaClass("com/androidmapsextensions/MarkerOptions")]
	internal sealed class MarkerOptions
	{
		[Register("<init>", "()V", "")]
		public MarkerOptions()
		{
			Real = new global::Android.Gms.Maps.Model.MarkerOptions();
		}

		internal global::Android.Gms.Maps.Model.MarkerOptions Real { get; private set; }

		[Register("getReal", "()Lcom/google/android/gms/maps/model/MarkerOptions;", "")]
		public global::Android.Gms.Maps.Model.MarkerOptions GetReal()
		{
			return Real;
		}

		[Register("icon", "(Lcom/google/android/gms/maps/model/BitmapDescriptor;)Lcom/androidmapsextensions/MarkerOptions;", "")]
		public MarkerOptions Icon(BitmapDescriptor icon)
		{
			Real.InvokeIcon(icon);
			return this;
		}
	}
}

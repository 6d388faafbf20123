// Stand-in for Mono.Android's Android.OS.IParcelableCreator: makes an object back from a Parcel.
using Android.Runtime;

namespace Android.OS
{
	public partial interface IParcelableCreator : IJavaObject
	{
		Java.Lang.Object CreateFromParcel(Parcel source);

		Java.Lang.Object[] NewArray(int size);
	}
}

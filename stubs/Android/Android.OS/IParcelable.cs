// Stand-in for Mono.Android's Android.OS.IParcelable (minimal, for the view stand-in; the owner's file replaces it).
using Android.Runtime;

namespace Android.OS
{
	public partial interface IParcelable : IJavaObject
	{
		int DescribeContents();
		void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
	}
}

// Stand-in for Mono.Android's Android.OS.IParcelable: an object that writes itself into a Parcel.
using Android.Runtime;

namespace Android.OS
{
	public partial interface IParcelable : IJavaObject
	{
		int DescribeContents();

		void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
	}
}

// Stand-in for Mono.Android's Android.OS.Parcel (minimal, for the view stand-in; the owner's file replaces it).
using System.Collections.Generic;

namespace Android.OS
{
	public sealed partial class Parcel : Java.Lang.Object
	{
		readonly List<object> values = new List<object>();
		int position;

		public void WriteParcelable(IParcelable p, ParcelableWriteFlags parcelableFlags)
		{
			values.Add(p);
		}

		public IParcelable ReadParcelable()
		{
			return (IParcelable)values[position++];
		}
	}
}

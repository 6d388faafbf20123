// Members of the Android stand-in that the outside-library stand-ins (stubs/Support, NineOldAndroids, ZXing.Mobile,
// PhotoView, MaterialRangeBar, UniversalImageLoader) call. The Android stand-in owns this type; this part only names
// what they need and folds into the owner's file.
using System.Collections.Generic;

namespace Android.OS
{
	public sealed partial class Bundle : IParcelable
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public bool IsEmpty
		{
			get { return values.Count == 0; }
		}

		public ICollection<string> KeySet()
		{
			return values.Keys;
		}

		public void PutInt(string key, int value) { values[key] = value; }
		public int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public void PutString(string key, string value) { values[key] = value; }
		public void PutBundle(string key, Bundle value) { values[key] = value; }
		public void PutParcelableArray(string key, IParcelable[] value) { values[key] = value; }
		public IParcelable[] GetParcelableArray(string key) { return values.TryGetValue(key, out object v) ? v as IParcelable[] : null; }

		public int DescribeContents()
		{
			return 0;
		}

		public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
		}
	}
}

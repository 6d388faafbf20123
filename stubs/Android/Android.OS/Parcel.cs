// Stand-in for Mono.Android's Android.OS.Parcel: values written in order and read back in the same order.
// Objects are kept by reference, as nothing here leaves the process.
using System.Collections.Generic;

namespace Android.OS
{
	public sealed partial class Parcel : Java.Lang.Object
	{
		readonly List<object> items = new List<object>();
		int position;

		Parcel()
		{
		}

		void Write(object value)
		{
			if (position < items.Count)
				items[position] = value;
			else
				items.Add(value);
			position++;
		}

		object Read()
		{
			return position < items.Count ? items[position++] : null;
		}

		public void WriteString(string val)
		{
			Write(val);
		}

		public string ReadString()
		{
			return Read() as string;
		}

		public void WriteValue(Java.Lang.Object v)
		{
			Write(v);
		}

		public Java.Lang.Object ReadValue(Java.Lang.ClassLoader loader)
		{
			return Read() as Java.Lang.Object;
		}

		public void WriteParcelable(IParcelable p, ParcelableWriteFlags parcelableFlags)
		{
			Write(p);
		}

		public IParcelable ReadParcelable()
		{
			return Read() as IParcelable;
		}

		public void Recycle()
		{
			items.Clear();
			position = 0;
		}
	}
}

// Stand-in for Mono.Android's Android.Content.Res.TypedArray: the values a theme gives to a list of attributes,
// one per index of that list; an attribute the theme does not set has no value there.
using Android.Util;

namespace Android.Content.Res
{
	public class TypedArray : Java.Lang.Object
	{
		TypedValue[] values;

		internal TypedArray(TypedValue[] values)
		{
			this.values = values;
		}

		public int Length()
		{
			return values.Length;
		}

		/// <summary>The resource the value at index names, else defValue.</summary>
		public int GetResourceId(int index, int defValue)
		{
			var value = values[index];
			return value != null && value.ResourceId != 0 ? value.ResourceId : defValue;
		}

		public void Recycle()
		{
			values = new TypedValue[values.Length];
		}
	}
}

// Stand-in for Mono.Android's Android.Content.Context (styled attributes): the values the context's theme gives
// to a list of attributes.
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
	public abstract partial class Context
	{
		/// <summary>
		/// The theme's values for attrs, in their order. resid 0 takes the context's theme; the app's styles are
		/// known by name only, so a style id also resolves through the context's theme.
		/// </summary>
		public TypedArray ObtainStyledAttributes(int resid, int[] attrs)
		{
			var values = new TypedValue[attrs.Length];
			for (int i = 0; i < attrs.Length; i++)
			{
				var value = new TypedValue();
				if (Theme.ResolveAttribute(attrs[i], value, false))
					values[i] = value;
			}
			return new TypedArray(values);
		}
	}
}

/*
 * Feeds a spinner with items, optionally preceded by a placeholder entry that can show as the
 * closed spinner's text but is hidden from the drop-down list. The placeholder is put at the front
 * of a new list when the adapter is built, and each row's TextView is tinted with the theme's text
 * entry color.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.App;

namespace A
{
	sealed class PlaceholderArrayAdapter<T> : ArrayAdapter<T>
	{
		T placeHolder;

		internal PlaceholderArrayAdapter(Android.Content.Context context, IList<T> items, T placeHolder = default)
			: base(context, Android.Resource.Layout.SimpleSpinnerItem, PrependPlaceholder(items, placeHolder))
		{
			PlaceHolder = placeHolder;
			SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
		}
		internal PlaceholderArrayAdapter(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{ }

		internal T PlaceHolder
		{
			get
			{
				return placeHolder;
			}
			set
			{
				this.placeHolder = value;
			}
		}
		static bool IsDefault(T value)
		{
			return EqualityComparer<T>.Default.Equals(value, default(T));
		}
		/// <summary>
		/// Builds a new list only for a non-default placeholder; otherwise it returns the caller's
		/// list itself.
		/// </summary>
		static IList<T> PrependPlaceholder(IList<T> items, T placeHolder)
		{
			if (!IsDefault(placeHolder))
			{
				return (new List<T>() { placeHolder }).Concat(items).ToList();
			}
			return items;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = base.GetView(position, convertView, parent);
			if (view is TextView textView)
			{
				textView.SetTextColor(Pelvedor.Theme.TextEntryColor);
			}

			return view;
		}
		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			parent.VerticalScrollBarEnabled = false;
			// Position 0 holds the placeholder here, and a zero-height, gone view keeps it from
			// being picked.
			if (!IsDefault(PlaceHolder) && position == 0)
			{
				var hiddenView = new TextView(Context);
				hiddenView.SetHeight(0);
				hiddenView.Visibility = ViewStates.Gone;
				return hiddenView;
			}
			// Passing null instead of convertView stops a recycled, hidden placeholder view from
			// being reused as a normal row.
			View view = base.GetDropDownView(position, null, parent);
			if (view is TextView textView)
			{
				textView.SetTextColor(Pelvedor.Theme.TextEntryColor);
			}
			return view;
		}
	}
}

// Stand-in for Mono.Android's Android.Widget.Spinner: shows the selected item; a tap opens the list of the adapter's
// drop-down rows in a dialog (the dialog mode), where a tap on a row selects it.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public partial class Spinner : AbsSpinner
	{
		public Spinner(Context context) : base(context)
		{
			Clickable = true;
		}

		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Clickable = true;
		}

		public Spinner(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Clickable = true;
		}

		protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public string Prompt { get; set; }

		// A finger lifted on the spinner clicks it: a spinner takes no clicks on its items.
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Up && Enabled)
				PerformClick();
			return true;
		}

		// Rows whose drop-down view is hidden (Gone) are not in the list and cannot be tapped.
		public override bool PerformClick()
		{
			if (base.PerformClick() || Adapter == null)
				return true;
			var rows = Enumerable.Range(0, Adapter.Count).Select(i => (Position: i, View: Adapter.GetDropDownView(i, null, this))).Where(r => r.View.Visibility == ViewStates.Visible).ToList();
			new AlertDialog.Builder(Context).SetTitle(Prompt).SetItems(rows.Select(r => (r.View as TextView)?.Text).ToArray(), (sender, e) => SetSelection(rows[e.Which].Position)).Show();
			return true;
		}
	}
}

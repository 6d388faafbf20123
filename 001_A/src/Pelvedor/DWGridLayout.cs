/*
 * A TableLayout that holds a data binding, a style and a value for the layout template system, and
 * raises OnDispose when it is disposed.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	class DWGridLayout : TableLayout, ILayoutTemplateControl
	{
		internal Style Style { get; set; }

		public DWGridLayout(Context ctx) : base(ctx)
		{
		}

		public DWGridLayout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public DWGridLayout(Context ctx, IControlDataBinding dataBinding, Style style) : base(ctx)
		{
			Binding = dataBinding;
			Style = style;
		}

		public event Action OnDispose;

		/// <summary>
		/// Runs only on managed disposal: listeners are notified and detached, and the event is
		/// cleared before the base disposal runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				OnDispose.Dispatch();
				OnDispose.Unwire();
				OnDispose = null;
			}
			base.Dispose(disposing);
		}

		public IControlDataBinding Binding { get; set; }

		public object Value { get; set; }
	}
}

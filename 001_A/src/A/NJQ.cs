/*
 * Abstract Android linear layout that holds a content lock and a protected unlock controller for
 * subclasses, which must implement O, R and D. The lock-taking constructor chains to the
 * parameterless one, so its context is always the current activity.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace A
{
	abstract class NJQ : LinearLayout
	{
		internal Pelvedor.DataModel.ContentLock ContentLock
		{
			get
			{
				return contentLock;
			}

			set
			{
				contentLock = value;
			}
		}

		protected Pelvedor.Widgets.LCUnlockController Z;
		Pelvedor.DataModel.ContentLock contentLock;
		internal abstract bool O(Pelvedor.ArgumentStore item);
		internal abstract void R();
		internal abstract void D();
		public NJQ() : base(global::Pelvedor.Runtime.ApplicationInstance.CurrentActivity)
		{
		}
		public NJQ(Context context) : base(context)
		{
		}
		public NJQ(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
		public NJQ(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}
		/// <summary>
		/// Standard Xamarin.Android constructor used when the runtime wraps an existing Java peer.
		/// </summary>
		public NJQ(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		public NJQ(Pelvedor.DataModel.ContentLock lockValue) : this()
		{
			// Rejects a null lock through Pelvedor.Guard.NotNull before storing it, with
			// MGB.Q(122721) supplying the label.
			Pelvedor.Guard.NotNull(MGB.Q(122721), lockValue);
			ContentLock = lockValue;
		}
	}
}

/*
 * Abstract LinearLayout base that holds one RHR reference, exposed as ContentLock, and leaves
 * three hooks (r, RefreshView, JvariesDONT_TRANSLATE) to subclasses; its constructors pass through
 * to LinearLayout's.
 */
using System;

using Android.Widget;
using Android.OS;
using Android.Views;

namespace Pelvedor {
	abstract class FZH : LinearLayout {
		protected NZH m;
		RHR FRmovedDONT_TRANSLATE;

		abstract internal bool r (UZR row);
		abstract internal void RefreshView ();
		abstract internal void JvariesDONT_TRANSLATE ();

		/// <summary>
		/// Uses AppCompatActivity.Instance as the context, so that instance must already be set.
		/// </summary>
		public FZH () : base (AppCompatActivity.Instance) {}
		public FZH (global::Android.Content.Context contextP) : base (contextP) {}
		public FZH (global::Android.Content.Context contextP, global::Android.Util.IAttributeSet attrsP) : base (contextP, attrsP) {}
		public FZH (global::Android.Content.Context contextP, global::Android.Util.IAttributeSet attrsP, int defStyleAttr) : base (contextP, attrsP, defStyleAttr) {}
		public FZH (IntPtr FRmovedDONT_TRANSLATE, global::Android.Runtime.JniHandleOwnership FRmovedDONT_TRANSLATE2) : base (FRmovedDONT_TRANSLATE, FRmovedDONT_TRANSLATE2) {}

		/// <summary>
		/// Chains to the parameterless constructor, then asserts the owner is non-null before
		/// storing it.
		/// </summary>
		public FZH (RHR ownerP) : this () {
			DLog.Assert (ownerP != null, "ExtendedView.ctor missing owner");
			ContentLock = ownerP;
		}

		internal RHR ContentLock {
			get { return FRmovedDONT_TRANSLATE; }
			set { FRmovedDONT_TRANSLATE = value; }
		}
	}
}

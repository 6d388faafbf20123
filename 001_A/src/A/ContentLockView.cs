/*
 * Abstract Android LinearLayout base that stores an LDL instance behind a settable property and
 * leaves unlocking, activation and deactivation to subclasses.
 */
using System;
using Android.Content;
using Guard = A.PHC;
using Strings = UB.C;
using Android.Util;
using AppContext = UB.Q;

namespace A
{
	internal abstract class ContentLockView : Android.Widget.LinearLayout
	{
		public ContentLockView() : base(AppContext.D)
		{ }

		public ContentLockView(Context context) : base (context)
		{ }

		public ContentLockView (Context context, IAttributeSet attributes) : base (context, attributes)
		{ }

		public ContentLockView (Context context, IAttributeSet attributes, int defaultStyle) : base (context, attributes, defaultStyle)
		{ }

		public ContentLockView(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
		{ }

		protected NHF handler;

		/// <summary>
		/// Chains to the parameterless constructor, then passes the argument through the guard call
		/// before storing it in ContentLock.
		/// </summary>
		public ContentLockView(LDL contentLock) : this()
		{
			Guard.D(Strings.D(124438), contentLock);
			ContentLock = contentLock;
		}

		private LDL contentLock;

		internal LDL ContentLock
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

		/// <summary>
		/// Each subclass decides from the LHL input whether unlocking succeeds and reports it as a
		/// bool.
		/// </summary>
		internal abstract bool TryUnlock(LHL input);

		internal abstract void Activate();

		internal abstract void Deactivate();
	}
}

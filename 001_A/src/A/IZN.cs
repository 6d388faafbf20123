/*
 * Abstract base for the unlock views: a LinearLayout that holds the content lock and the parent
 * XZN. Subclasses supply H to try an unlock with a VBL bag, G to build or start the view, and U to
 * tear it down.
 */
using System;

using Android.Widget;
using Android.Content;
using Android.Util;

namespace A
{
	internal abstract class IZN : LinearLayout
	{
		protected XZN O;

		MTN contentLock;
		internal MTN ContentLock
        {
            get { return contentLock; }
            set { contentLock = value; }
        }

		internal abstract bool H (VBL Q);
		internal abstract void G ();
		internal abstract void U ();

		public IZN () : base (JM.EN.Y)
        {
        }

		public IZN (Context context) : base (context)
		{
		}

		public IZN (Context context, IAttributeSet attrs) : base (context, attrs)
		{
		}

		public IZN (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
		}

        public IZN (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// This constructor chains to the parameterless one, so it needs no context argument, and
        /// then stores the lock.
        /// </summary>
        public IZN (MTN contentLock) : this ()
        {
            PEL.Q (OJK.N (38217), contentLock);
            ContentLock = contentLock;
        }
	}
}

/*
 * Abstract Android LinearLayout base that keeps a UXT content object and a YIT controller for
 * derived layouts, and makes them handle BLH messages, refresh and initialize. The constructors
 * mirror LinearLayout's. The parameterless one casts XC.FT.U to its Context, and the UXT overload
 * chains to it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace A
{
    internal abstract class ContentLayoutBase : LinearLayout
    {
        /// <summary>
        /// Nothing in this class assigns it, so derived layouts must set it.
        /// </summary>
        protected YIT Controller;

        private UXT contentLock;

        public ContentLayoutBase()
              : base((Context)XC.FT.U)
        {
        }

        public ContentLayoutBase(Context context)
              : base((Context)context)
        {
        }

        public ContentLayoutBase(Context context, global::Android.Util.IAttributeSet attrs)
              : base((Context)context, attrs)
        {
        }

        public ContentLayoutBase(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr)
              : base((Context)context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// The runtime uses this form when it wraps an existing Java peer through a JNI handle.
        /// </summary>
        public ContentLayoutBase(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
              : base((IntPtr)handle, transfer)
        {
        }

        public ContentLayoutBase(UXT content)
              : this()
        {
            // The content goes to GFH.H with the value of KUO.T(38096) before it is stored.
            GFH.H(KUO.T(38096), (object)content);
            this.ContentLock = content;
        }

        internal UXT ContentLock
        {
            get
            {
                return this.contentLock;
            }
            set
            {
                this.contentLock = value;
            }
        }

        internal abstract bool HandleMessage(BLH message);

        internal abstract void Refresh();

        internal abstract void Initialize();
    }
}

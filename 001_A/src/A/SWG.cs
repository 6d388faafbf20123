/*
 * Abstract LinearLayout base whose subclasses must implement G, Q and T, and which may hold a GTK
 * value in the ContentLock property.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace A
{
    internal abstract class SWG : Android.Widget.LinearLayout
    {
        /// <summary>
        /// Passes YL.R.T to the base constructor as its Context, so callers need not supply one.
        /// </summary>
        public SWG() : base(YL.R.T) { }
        public SWG(Context context) : base(context) { }
        public SWG(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SWG(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        /// <summary>
        /// Xamarin.Android uses this constructor when wrapping an existing Java object.
        /// </summary>
        public SWG(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Chains to the parameterless constructor, so the Context again comes from YL.R.T. The
        /// BAK.T call runs before contentLock is stored.
        /// </summary>
        public SWG(GTK contentLock) : this()
        {
            BAK.T(IVQ.T(124949), contentLock);
            ContentLock = contentLock;
        }
        protected IWG eht;
        private GTK contentLockValue;
        /// <summary>
        /// The other constructors leave this null until it is set.
        /// </summary>
        internal GTK ContentLock { get => contentLockValue; set => contentLockValue = value; }
        internal abstract void G();
        internal abstract void Q();
        internal abstract bool T(GWK item);
    }
}

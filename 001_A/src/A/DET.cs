/*
 * Abstract Android LinearLayout base class whose concrete subclasses must implement W, X and U. It
 * adds a protected O field and a ContentLock property, which the YCT constructor fills after
 * passing the value to GXM.T.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Runtime;

namespace A
{
    internal abstract class DET : Android.Widget.LinearLayout
    {
        /// <summary>
        /// The context comes from GH.XT.N, cast to Context; the YCT constructor chains here.
        /// </summary>
        public DET() : base((Android.Content.Context)GH.XT.N) { }
        public DET(Android.Content.Context activity) : base(activity) { }
        public DET(Android.Content.Context activity, Android.Util.IAttributeSet attrs) : base(activity, attrs) { }
        public DET(Android.Content.Context activity, Android.Util.IAttributeSet attrs, int defStyle) : base(activity, attrs, defStyle) { }
        /// <summary>
        /// The .NET for Android runtime calls this constructor when it wraps an existing Java
        /// object handle.
        /// </summary>
        public DET(nint a, Android.Runtime.JniHandleOwnership b) : base(a, b) { }

        public DET(YCT content)
            : this()
        {
            // GXM.T receives content before ContentLock is assigned.
            GXM.T(OYF.C(38088), content);
            ContentLock = content;
        }

        protected SET O;

        YCT _contentLock;
        internal YCT ContentLock
        {
            get { return _contentLock; }
            set { _contentLock = value; }
        }

        internal abstract bool W(MAM item);
        internal abstract void X();

        internal abstract void U();
    }
}

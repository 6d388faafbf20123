/*
 * Abstract Android LinearLayout base whose constructors pass their arguments to the matching base
 * constructors. Subclasses get a stored DKW in ContentLock and must implement G, X and C.
 */
namespace A
{
    using Android.Content;
    using Android.Util;
    using Android.Widget;

    internal abstract class KUW : LinearLayout
    {
        protected QUW N;
        private DKW contentLock;

        /// <summary>
        /// Supplies QZ.XW.D as the context, since this constructor receives none.
        /// </summary>
        public KUW()
            : base(QZ.XW.D)
        {
        }

        public KUW(Context context)
            : base(context)
        {
        }

        public KUW(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
        public KUW(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// The Android runtime uses this constructor when wrapping an existing Java-side instance.
        /// </summary>
        public KUW(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the context is QZ.XW.D.
        /// </summary>
        public KUW(DKW content)
            : this()
        {
            // Runs before the assignment below, so it sees content before ContentLock holds it.
            RCE.I(HRV.W(38229), content);
            ContentLock = content;
        }

        internal DKW ContentLock { get => contentLock; set => contentLock = value; }

        internal abstract bool G(WLE I);

        internal abstract void X();

        internal abstract void C();
    }
}

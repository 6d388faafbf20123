/*
 * Abstract Android linear layout whose subclasses implement O, J and V. It holds an ASO content
 * lock, set through the ContentLock property or the ASO constructor, and a protected IBO field for
 * subclasses. Constructors forward to the matching LinearLayout constructor.
 */
using System;
namespace A
{
    abstract class LBO : Android.Widget.LinearLayout
    {
        protected IBO ehl;
        abstract internal bool O(TGJ O);
        abstract internal void J();
        abstract internal void V();

        internal ASO ContentLock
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
        private ASO contentLock;
        /// <summary>
        /// Gives the base layout LD.U.O as its context, since LinearLayout needs one.
        /// </summary>
        public LBO() : base(LD.U.O)
        {
        }
        public LBO(global::Android.Content.Context context) : base(context)
        {
        }
        public LBO(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }
        public LBO(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
        /// <summary>
        /// Lets the Android runtime wrap an existing Java object by its handle.
        /// </summary>
        public LBO(global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        public LBO(ASO contentLock) : this()
        {
            // JEJ.O runs with the lock before it is stored.
            JEJ.O(HRV.O(124404), contentLock);
            this.ContentLock = contentLock;
        }
    }
}

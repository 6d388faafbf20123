/*
 * Abstract Android LinearLayout base whose subclasses decide which JKY items they accept and
 * supply their own Create and Update logic, while each instance can hold a YOY value through
 * ContentLock.
 */
namespace A
{
    using Android.Content;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;
    internal abstract class ContentView : LinearLayout
    {
        protected NKO reference;
        private YOY contentLock;
        internal abstract bool Accepts(JKY item);
        internal abstract void Create();
        internal abstract void Update();
        /// <summary>
        /// Hands AZ.CQ.W to the base LinearLayout as its Context.
        /// </summary>
        public ContentView() : base(AZ.CQ.W)
        {
        }
        public ContentView(Context context) : base(context)
        {
        }
        public ContentView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
        public ContentView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
        /// <summary>
        /// Xamarin.Android calls this constructor when wrapping an existing Java peer.
        /// </summary>
        public ContentView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        /// <summary>
        /// Chains to the parameterless constructor first, so the view exists before GIY.O receives
        /// the argument and ContentLock is set.
        /// </summary>
        public ContentView(YOY contentLock) : this()
        {
            GIY.O(SWQ.Y(122721), contentLock);
            ContentLock = contentLock;
        }
        /// <summary>
        /// Plain get and set over the private field, with no check on the value.
        /// </summary>
        internal YOY ContentLock
        {
            get => contentLock;
            set => contentLock = value;
        }
    }
}

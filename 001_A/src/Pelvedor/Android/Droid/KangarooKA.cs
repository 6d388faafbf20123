/*
 * Defines an abstract Android linear layout that holds a content lock object and a protected field
 * for subclasses. The constructor that takes a lock builds the layout on a shared static context,
 * then checks and stores the lock.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Android.Util;
using Pelvedor.Android.Droid.Implementors;

namespace Pelvedor.Android.Droid
{
    internal abstract class KangarooKA : LinearLayout
    {
        protected VicugnaKA Nutria;
        private NarwhalCountdownWhaleSpringHenLeecock kittiwakeCountdownReingoldBassarisid;

        /// <summary>
        /// Needs no caller context, because the base layout uses the context held by the static
        /// member shown.
        /// </summary>
        public KangarooKA() : base(HeronCockNeffWake.Lynx.InstantPotNaEyre)
        {
        }

        public KangarooKA(Context context) : base(context)
        {
        }

        public KangarooKA(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public KangarooKA(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {

        }

        /// <summary>
        /// The Xamarin.Android runtime uses this when it wraps an existing Java view instance.
        /// </summary>
        public KangarooKA(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        /// <summary>
        /// Chains to the parameterless constructor, so the shared context is set before
        /// Guard.NotNull checks the lock.
        /// </summary>
        public KangarooKA(NarwhalCountdownWhaleSpringHenLeecock contentLock) : this()
        {
            Guard.NotNull(StringTable.Get(126172), contentLock);
            ContentLock = contentLock;
        }

        internal NarwhalCountdownWhaleSpringHenLeecock ContentLock
        {
            get { return kittiwakeCountdownReingoldBassarisid; }
            set { kittiwakeCountdownReingoldBassarisid = value; }
        }

        /// <summary>
        /// Each concrete subclass must implement these three members.
        /// </summary>
        internal abstract bool TruncateToReconstruct(DunnartManari taper);
        internal abstract void ReifyPunch();
        internal abstract void UnpackingWombat();
    }
}

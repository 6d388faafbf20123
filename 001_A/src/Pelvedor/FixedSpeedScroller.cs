/*
 * An Android Scroller subclass that runs each StartScroll over its own Duration, whatever duration
 * the caller passes, so scroll animations keep one fixed length.
 */
using Android.Content;
using Android.Runtime;
using Android.Views.Animations;
using Android.Widget;
using System;

namespace Pelvedor
{
    public class FixedSpeedScroller : Scroller
    {
        /// <summary>
        /// Milliseconds used by both StartScroll overloads; the Context constructors set it to
        /// 1000, except the one that takes a duration.
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Sets no Duration, so it stays 0 here.
        /// </summary>
        public FixedSpeedScroller(IntPtr ptr, JniHandleOwnership owner) : base(ptr, owner)
        {
        }

        public FixedSpeedScroller(Context context) : base(context)
        {
            Initialize();
        }

        public FixedSpeedScroller(Context context, IInterpolator interpolator) : base(context, interpolator)
        {
            Initialize();
        }

        public FixedSpeedScroller(Context context, IInterpolator interpolator, bool flywheel) : base(context, interpolator, flywheel)
        {
            Initialize();
        }

        /// <summary>
        /// Skips Initialize, so the given duration is kept.
        /// </summary>
        public FixedSpeedScroller(Context context, int duration) : base(context)
        {
            Duration = duration;
        }

        private void Initialize()
        {
            Duration = 1000;
        }

        public override void StartScroll(int startX, int startY, int dx, int dy)
        {
            base.StartScroll(startX, startY, dx, dy, Duration);
        }

        /// <summary>
        /// The duration argument is ignored in favor of Duration.
        /// </summary>
        public override void StartScroll(int startX, int startY, int dx, int dy, int duration)
        {
            base.StartScroll(startX, startY, dx, dy, Duration);
        }
    }
}

/*
 * Wraps an inner Drawable and forwards drawing, bounds, state, visibility and size queries to it.
 * It also registers itself as that drawable's callback, so the inner drawable's invalidate and
 * schedule requests are passed on as the wrapper's own. Each forward first checks that the inner
 * drawable is non-null and that its Java handle is non-zero. When that check fails, setters do
 * nothing and getters fall back to the base Drawable or to a neutral value. Replacing the inner
 * drawable, or disposing the wrapper, detaches the callback from the previous drawable.
 */
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;

using System;

using Java.Lang;

namespace Pelvedor.Components.Drawables
{
    internal class DrawableWrapper : Drawable, Drawable.ICallback
    {
        /// <summary>
        /// The inner drawable is held only weakly, so the wrapper does not keep it alive; some
        /// other owner must keep a strong reference to it.
        /// </summary>
        private WeakReference<Drawable> _drawable;
        public Drawable Drawable
        {
            get { return _drawable.GetTarget(); }
            set
            {
                // The callback is detached from the outgoing drawable before the swap, so it no
                // longer invalidates or schedules through this wrapper.
                if (!Drawable.IsDisposed())
                {
                    Drawable.SetCallback(null);
                }

                _drawable = _drawable.SetTargetOrCreate(value);

                // Registering this wrapper as the callback is what lets the ICallback methods
                // below receive the new drawable's requests.
                if (!Drawable.IsDisposed())
                {
                    Drawable.SetCallback(this);
                }
            }
        }

        #region Constructors

        /// <summary>
        /// Constructor used by the Java binding runtime when it wraps an existing Java-side object.
        /// </summary>
        public DrawableWrapper(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        /// <summary>
        /// Until Drawable is assigned, every override below takes its fallback path.
        /// </summary>
        public DrawableWrapper() { }

        public DrawableWrapper(Drawable drawable)
        {
            Drawable = drawable;
        }

        #endregion

        #region Drawable overrides

        public override void Draw(Canvas canvas)
        {
            // A zero Handle means the managed peer no longer has a live Java object, so calling
            // into it would fail.
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.Draw(canvas);
            }
        }

        public override void SetBounds(int left, int top, int right, int bottom)
        {
            // The bounds are recorded on the wrapper first, so the wrapper's own Bounds stay
            // correct even when there is no inner drawable.
            base.SetBounds(left, top, right, bottom);
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.SetBounds(left, top, right, bottom);
            }
        }

        public override ConfigChanges ChangingConfigurations
        {
            get 
            {
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.ChangingConfigurations : base.ChangingConfigurations;
            }
            set
            {
                if (Drawable != null && Drawable.Handle != IntPtr.Zero)
                {
                    Drawable.ChangingConfigurations = value;
                }
            }
        }

        public override void SetDither(bool dither)
        {
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.SetDither(dither);
            }
        }

        public override void SetFilterBitmap(bool filter)
        {
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.SetFilterBitmap(filter);
            }
        }

        public override void SetAlpha(int alpha)
        {
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.SetAlpha(alpha);
            }
        }

        public override void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.SetColorFilter(color, mode);
            }
        }

        public override void SetColorFilter(ColorFilter cf)
        {
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.SetColorFilter(cf);
            }
        }

        public override bool IsStateful
        {
            get
            {
                // Without an inner drawable the wrapper reports itself as not stateful.
                return Drawable != null && Drawable.Handle != IntPtr.Zero && Drawable.IsStateful;
            }
        }

        public override bool SetState(int[] stateSet)
        {
            // Returns false when there is no inner drawable, meaning no state change is reported.
            return Drawable != null && Drawable.Handle != IntPtr.Zero && Drawable.SetState(stateSet);
        }

        public override int[] GetState()
        {
            return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.GetState() : base.GetState();
        }

        public override void JumpToCurrentState()
        {
            if (Drawable != null && Drawable.Handle != IntPtr.Zero)
            {
                Drawable.JumpToCurrentState();
            }
        }

        public override Drawable Current
        {
            get 
            {
                // Returns null rather than the wrapper itself when there is no inner drawable.
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.Current : null;
            }
        }

        public override bool SetVisible(bool visible, bool restart)
        {
            // The non-short-circuit | runs both the base call and the inner call. The result is
            // true if either visibility changed: for example, base false and inner true gives
            // true.
            return base.SetVisible(visible, restart) | (Drawable != null && Drawable.Handle != IntPtr.Zero && Drawable.SetVisible(visible, restart));
        }

        public override int Opacity
        {
            get
            {
                // With no inner drawable, opacity is reported as Format.Unknown converted to int.
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.Opacity : (int)Format.Unknown;
            }
        }

        public override Region TransparentRegion
        {
            get
            {
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.TransparentRegion : base.TransparentRegion;
            }
        }

        public override int IntrinsicWidth
        {
            get 
            {
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.IntrinsicWidth : base.IntrinsicWidth;
            }
        }

        public override int IntrinsicHeight
        {
            get 
            {
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.IntrinsicHeight : base.IntrinsicHeight;
            }
        }

        public override int MinimumWidth
        {
            get 
            {
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.MinimumWidth : base.MinimumWidth;
            }
        }

        public override int MinimumHeight
        {
            get 
            {
                return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.MinimumHeight : base.MinimumHeight;
            }
        }

        public override bool GetPadding(Rect padding)
        {
            return Drawable != null && Drawable.Handle != IntPtr.Zero ? Drawable.GetPadding(padding) : base.GetPadding(padding);
        }

        #endregion

        #region ICallback

        /// <summary>
        /// The invalidating drawable (who) is ignored; the wrapper invalidates itself, which
        /// reaches whatever callback the wrapper has.
        /// </summary>
        public void InvalidateDrawable(Drawable who)
        {
            InvalidateSelf();
        }

        public void ScheduleDrawable(Drawable who, IRunnable what, long when)
        {
            // The runnable is rescheduled with the wrapper as the scheduling drawable.
            ScheduleSelf(what, when);
        }

        public void UnscheduleDrawable(Drawable who, IRunnable what)
        {
            UnscheduleSelf(what);
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                // Going through the setter detaches this wrapper as callback from the inner
                // drawable.
                Drawable = null;
			}
			base.Dispose(disposing);
		}

		#endregion
	}

}

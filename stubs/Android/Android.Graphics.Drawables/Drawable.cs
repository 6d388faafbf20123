// Stand-in for Mono.Android's Android.Graphics.Drawables.Drawable: something that draws itself into its bounds on a
// Canvas, with a state (pressed, selected, ...), an alpha, a colour filter and a callback to the view that shows it.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Runtime;
using Java.Lang;

namespace Android.Graphics.Drawables
{
	public abstract partial class Drawable : Java.Lang.Object
	{
		/// <summary>What a drawable tells the view that shows it: redraw me, run this later, don't run it.</summary>
		public partial interface ICallback : IJavaObject
		{
			void InvalidateDrawable(Drawable who);
			void ScheduleDrawable(Drawable who, IRunnable what, long when);
			void UnscheduleDrawable(Drawable who, IRunnable what);
		}

		private Rect bounds = new Rect();
		private int[] state = new int[0];
		private WeakReference<ICallback> callback;

		protected Drawable()
		{
		}

		protected Drawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Rect Bounds
		{
			get { return bounds; }
			set { SetBounds(value.Left, value.Top, value.Right, value.Bottom); }
		}

		public virtual void SetBounds(int left, int top, int right, int bottom)
		{
			if (bounds.Left != left || bounds.Top != top || bounds.Right != right || bounds.Bottom != bottom)
			{
				bounds = new Rect(left, top, right, bottom);
				OnBoundsChange(bounds);
			}
		}

		public void SetBounds(Rect bounds)
		{
			SetBounds(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
		}

		protected virtual void OnBoundsChange(Rect bounds)
		{
		}

		public abstract void Draw(Canvas canvas);

		/// <summary>-1 where the drawable has no size of its own (a colour, a shape without a size).</summary>
		public virtual int IntrinsicWidth
		{
			get { return -1; }
		}

		public virtual int IntrinsicHeight
		{
			get { return -1; }
		}

		public virtual int MinimumWidth
		{
			get { return System.Math.Max(0, IntrinsicWidth); }
		}

		public virtual int MinimumHeight
		{
			get { return System.Math.Max(0, IntrinsicHeight); }
		}

		/// <summary>Padding that the drawable asks of the view's content; false where it asks none.</summary>
		public virtual bool GetPadding(Rect padding)
		{
			padding.Set(0, 0, 0, 0);
			return false;
		}

		public virtual int Alpha { get; set; } = 255;

		public virtual void SetAlpha(int alpha)
		{
			Alpha = alpha;
		}

		/// <summary>Opaque, Transparent or Translucent (Format values): what lies under the drawable shows through
		/// unless it is opaque.</summary>
		public virtual int Opacity
		{
			get { return (int)Format.Translucent; }
		}

		public virtual Region TransparentRegion
		{
			get { return null; }
		}

		public virtual ConfigChanges ChangingConfigurations { get; set; }

		public ColorFilter ColorFilter { get; private set; }

		public virtual void SetColorFilter(ColorFilter colorFilter)
		{
			ColorFilter = colorFilter;
			InvalidateSelf();
		}

		public virtual void SetColorFilter(Color color, PorterDuff.Mode mode)
		{
			SetColorFilter(new PorterDuffColorFilter(color, mode));
		}

		public bool Dither { get; private set; }

		public virtual void SetDither(bool dither)
		{
			Dither = dither;
		}

		public bool FilterBitmap { get; private set; }

		public virtual void SetFilterBitmap(bool filter)
		{
			FilterBitmap = filter;
		}

		public virtual Drawable Mutate()
		{
			return this;
		}

		public virtual Drawable Current
		{
			get { return this; }
		}

		public virtual bool IsStateful
		{
			get { return false; }
		}

		/// <summary>Sets the view state (pressed, selected, ...) and says whether the look changed.</summary>
		public virtual bool SetState(int[] stateSet)
		{
			stateSet = stateSet ?? new int[0];
			if (state.SequenceEqual(stateSet))
				return false;
			state = stateSet;
			return OnStateChange(state);
		}

		public virtual int[] GetState()
		{
			return state;
		}

		protected virtual bool OnStateChange(int[] state)
		{
			return false;
		}

		/// <summary>Ends any state-change animation at once; there are none here.</summary>
		public virtual void JumpToCurrentState()
		{
		}

		public bool IsVisible { get; private set; } = true;

		/// <summary>Shows or hides the drawable; true when that changed it.</summary>
		public virtual bool SetVisible(bool visible, bool restart)
		{
			bool changed = IsVisible != visible;
			IsVisible = visible;
			if (changed)
				InvalidateSelf();
			return changed;
		}

		/// <summary>The view (or wrapper) that shows this drawable, held weakly as on Android.</summary>
		public ICallback Callback
		{
			get
			{
				ICallback cb;
				return callback != null && callback.TryGetTarget(out cb) ? cb : null;
			}
		}

		public void SetCallback(ICallback cb)
		{
			callback = cb == null ? null : new WeakReference<ICallback>(cb);
		}

		public void InvalidateSelf()
		{
			ICallback cb = Callback;
			if (cb != null)
				cb.InvalidateDrawable(this);
		}

		public void ScheduleSelf(IRunnable what, long when)
		{
			ICallback cb = Callback;
			if (cb != null)
				cb.ScheduleDrawable(this, what, when);
		}

		public void UnscheduleSelf(IRunnable what)
		{
			ICallback cb = Callback;
			if (cb != null)
				cb.UnscheduleDrawable(this, what);
		}

		/// <summary>A drawable of the image file at the path; null when it can't be decoded.</summary>
		public static Drawable CreateFromPath(string pathName)
		{
			Bitmap b = BitmapFactory.DecodeFile(pathName);
			return b == null ? null : new BitmapDrawable(b);
		}

		/// <summary>A drawable of the image in the stream; null when it can't be decoded.</summary>
		public static Drawable CreateFromStream(Stream stream, string srcName)
		{
			Bitmap b = BitmapFactory.DecodeStream(stream);
			return b == null ? null : new BitmapDrawable(b);
		}

		public static Task<Drawable> CreateFromStreamAsync(Stream stream, string srcName)
		{
			return Task.Run(() => CreateFromStream(stream, srcName));
		}
	}
}

using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// State list whose pictures may be tinted, laid on a background colour, or loaded by image id
	/// or URL. A picture that is still loading holds its place in the list, so the order in which the
	/// states were added (the first match wins) stays as written.
	/// </summary>
	internal class DWStateListDrawable : StateListDrawable, IMultiDrawable
	{
		readonly List<Drawable> drawables = new List<Drawable>();

		public DWStateListDrawable()
		{
		}

		/// <summary>
		/// A state number as the callers write it: 0 is the entry for any state.
		/// </summary>
		static int[] StateSet(int state)
		{
			return state == 0 ? new int[0] : new[] { state };
		}

		static Drawable Dress(Drawable drawable, Color color, Color backgroundColor)
		{
			if (drawable == null)
				return null;
			if (color != default(Color))
				drawable = drawable.Mutate().SetColor(color);
			if (backgroundColor != default(Color))
				drawable = new LayerDrawable(new Drawable[] { new ColorDrawable(backgroundColor), drawable });
			return drawable;
		}

		void Add(int[] stateSet, Drawable drawable)
		{
			if (drawable == null)
				return;
			drawables.Add(drawable);
			AddState(stateSet, drawable);
		}

		/// <summary>
		/// The picture for the states, tinted with the colour unless that is default(Color).
		/// </summary>
		public void AddState(int[] stateSet, Drawable drawable, Color color)
		{
			Add(stateSet, Dress(drawable, color, default(Color)));
		}

		/// <summary>
		/// A plain colour for the states.
		/// </summary>
		public void AddState(int[] stateSet, Color color)
		{
			Add(stateSet, new ColorDrawable(color));
		}

		/// <summary>
		/// The picture for the states at the alpha (0-255); a negative alpha keeps the picture's own.
		/// </summary>
		public void AddState(int[] stateSet, Drawable drawable, int alpha)
		{
			if (drawable == null)
				return;
			if (alpha >= 0)
			{
				drawable = drawable.Mutate();
				drawable.SetAlpha(alpha);
			}
			Add(stateSet, drawable);
		}

		/// <summary>
		/// The app's resource picture, tinted with the colour, on the background colour if one is
		/// given.
		/// </summary>
		public void AddColoredResourceState(int[] stateSet, int resourceId, Color color, Color backgroundColor = default(Color))
		{
			Add(stateSet, Dress(ImageHandler.GetResourceDrawable(resourceId), color, backgroundColor));
		}

		/// <summary>
		/// The largest size the pictures added by image id or URL are loaded at (empty: their own).
		/// </summary>
		public System.Drawing.Size MaxSize { get; set; }

		/// <summary>
		/// The picture with the image id or URL for the state (0: any state), loaded for the view
		/// through the drawable cache and tinted with the colour; it is shown once it has loaded.
		/// </summary>
		public void AddState(View view, int state, string image, Color color = default(Color), Color backgroundColor = default(Color), CacheMode cacheMode = CacheMode.Lru)
		{
			if (string.IsNullOrEmpty(image))
				return;
			var slot = new PendingDrawable();
			Add(StateSet(state), slot);
			DrawableCache.LoadDrawable(view, image, loaded =>
			{
				if (MemoryUtils.IsDisposed(this) || loaded == null)
					return;
				slot.Inner = Dress(loaded, color, backgroundColor);
				slot.SetBounds(Bounds);
				InvalidateSelf();
			}, null, cacheMode, MaxSize);
		}

		/// <summary>
		/// True: the current picture fills the drawable's bounds; false: it is drawn at its own size,
		/// centred in them.
		/// </summary>
		public bool StretchDrawables { get; set; }

		public override void Draw(Canvas canvas)
		{
			var current = Current;
			if (current == null)
				return;
			var bounds = Bounds;
			int width = current.IntrinsicWidth, height = current.IntrinsicHeight;
			if (!StretchDrawables && width > 0 && height > 0)
			{
				int left = bounds.Left + (bounds.Width() - width) / 2;
				int top = bounds.Top + (bounds.Height() - height) / 2;
				current.SetBounds(left, top, left + width, top + height);
			}
			else
				current.SetBounds(bounds);
			current.Draw(canvas);
		}

		#region IMultiDrawable

		public Drawable[] Drawables
		{
			get
			{
				var result = new List<Drawable>();
				foreach (var drawable in drawables)
				{
					var slot = drawable as PendingDrawable;
					var inner = slot == null ? drawable : slot.Inner;
					if (inner != null)
						result.Add(inner);
				}
				return result.ToArray();
			}
		}

		public void Register(View view)
		{
			foreach (var drawable in Drawables)
				DrawableCache.RegisterDrawable(drawable, view);
		}

		public void Release(View view)
		{
			foreach (var drawable in Drawables)
				DrawableCache.ReleaseDrawable(drawable, view);
		}

		#endregion

		/// <summary>
		/// Holds the place of a picture that is still loading and draws it once it is there.
		/// </summary>
		sealed class PendingDrawable : Drawable
		{
			Drawable inner;

			internal Drawable Inner
			{
				get { return inner; }
				set
				{
					inner = value;
					if (inner != null)
						inner.SetBounds(Bounds);
					InvalidateSelf();
				}
			}

			protected override void OnBoundsChange(Rect bounds)
			{
				if (inner != null)
					inner.SetBounds(bounds);
			}

			public override int IntrinsicWidth
			{
				get { return inner == null ? -1 : inner.IntrinsicWidth; }
			}

			public override int IntrinsicHeight
			{
				get { return inner == null ? -1 : inner.IntrinsicHeight; }
			}

			public override void Draw(Canvas canvas)
			{
				if (inner != null)
					inner.Draw(canvas);
			}
		}
	}
}

/*
 * Wraps an existing drawable in a new bitmap drawable built from the same bitmap, keeping the
 * wrapped one as its single inner drawable. Register, release and resource checks go through that
 * inner drawable. Disposal releases the Java instance and, when disposing, drops the inner
 * reference.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Pelvedor.Controls
{
	internal class BitmapDrawableWrapper : DWBitmapDrawable, IMultiDrawable
	{
		/// <summary>
		/// Yields null after Dispose clears Drawables, or when the first entry isn't a
		/// DWBitmapDrawable.
		/// </summary>
		internal BitmapDrawable BitmapDrawable => Drawables?[0] as DWBitmapDrawable;
		
		protected BitmapDrawableWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>
		/// The wrapped drawable's bitmap feeds the base constructor, and the drawable itself
		/// becomes the only element of Drawables.
		/// </summary>
		internal BitmapDrawableWrapper(DWBitmapDrawable drawable, string ID = "", Bitmap.Config config = null) : base(drawable.Bitmap, ID, config)
		{
			this.Drawables = new Drawable[] { drawable };
		}

		public Drawable[] Drawables { get; private set; }

		public void Register(View view)
			=> BitmapDrawable.NotNull(d => d.Register(view));

		public void Release(View view)
			=> BitmapDrawable.NotNull(d => d.Release(view));

		public bool IsResource() => BitmapDrawable.NotNull(d => d.IsResource());

		protected override void Dispose(bool disposing)
		{
			this.ReleaseJavaInstance();

			if (disposing)
			{
				// Once the array is dropped, the BitmapDrawable property returns null for any
				// later call.
				this.Drawables = null;
			}

			base.Dispose(disposing);
		}
	}
}

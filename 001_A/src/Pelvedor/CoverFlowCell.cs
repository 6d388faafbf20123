/*
 * Image view that downloads its picture through ImageCache and, while ReflectionHeight is nonzero,
 * replaces it with a taller bitmap. That bitmap is built on a worker task and shows a flipped copy
 * of the lower part, faded by a gradient, under the original. When creation or disposal races with
 * the download, the unused bitmaps are recycled. ImageLoaded fires once an image is set, and
 * Dispose detaches the stored click handler.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.View.Animation;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.NineOldAndroids.Animations;

namespace Pelvedor
{
	sealed class CoverFlowCell : ImageView
	{
		global::Android.Graphics.Bitmap _imageBitmap;
		int _reflectionGap = 0;
		int _reflectionHeight = 0;

		static global::Android.Graphics.Color _reflectionColorTop = new global::Android.Graphics.Color (822083583);
		static global::Android.Graphics.Color _reflectionColorBottom = new global::Android.Graphics.Color (16777215);
		EventHandler _clickHandler;
		global::Android.Graphics.Matrix _flipMat;
		global::Android.Graphics.Paint _gradientPaint;

		public CoverFlowCell (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		internal CoverFlowCell (Context context) : base(context)
		{
			// A negative height tells CreateReflectedBitmap to mirror the whole image.
			ReflectionHeight = -1;

			_gradientPaint = new global::Android.Graphics.Paint ();
			// With DstIn, the reflection drawn below is kept only in proportion to the alpha of
			// the gradient painted over it, which gives the fade.
			var porterDuffXfermode = _gradientPaint.SetXfermode(new global::Android.Graphics.PorterDuffXfermode(global::Android.Graphics.PorterDuff.Mode.DstIn));
		}

		internal CoverFlowCell (Context context, string imageURL, EventHandler clickHandler) : this(context)
		{
			_flipMat = new global::Android.Graphics.Matrix();
			// PreScale(1, -1) flips vertically, so the copied rows come out upside down.
			_flipMat.PreScale (1,-1);

			_clickHandler = clickHandler;
			Click += clickHandler;
			LoadImage (imageURL);
		}

		internal event EventHandler ImageLoaded;

		internal int ReflectionGap
		{
			get { return _reflectionGap; }
			set { _reflectionGap = value; }
		}

		internal int ReflectionHeight
		{
			get { return _reflectionHeight; }
			set { _reflectionHeight = value; }
		}

		async void LoadImage(string imageURL)
		{
			try
			{
				var image = await ImageCache.DownloadAndCache(this, imageURL, CacheMode.Lru);
				// The download result is dropped if the cell was disposed while waiting.
				if(!this.IsDisposed())
					SetImage(image);
			} 
			catch(Exception E) {
				D.WriteExceptionGuarded (E);
			}
		}

		public async void SetImage(global::Android.Graphics.Drawables.Drawable imageDrawable) 
		{
			try
			{
				// Only bitmap drawables get a reflection; any other drawable is shown as it is.
				if (ReflectionHeight != 0 && imageDrawable is global::Android.Graphics.Drawables.BitmapDrawable)
					_imageBitmap = await Task.Run (() => CreateReflectedBitmap ((imageDrawable as Android.Graphics.Drawables.BitmapDrawable).Bitmap));
			} 
			catch(Exception E) {
				_imageBitmap.SafeRecycle ();
				D.WriteException (E);
			}

			// If disposal happened during the worker task, both the new bitmap and the drawable
			// are released and no event is raised.
			if (this.IsDisposed ()) {
				_imageBitmap.SafeRecycle ();
				imageDrawable.RecyclableDispose (this);
				return;
			}
			else if (_imageBitmap != null) {
				// The reflected bitmap replaces the original drawable, which is released first.
				imageDrawable.RecyclableDispose (this);
				SetImageBitmap (_imageBitmap);
			} 
			else 
				base.SetImageDrawable (imageDrawable.RecyclableAttach (this));

			if (ImageLoaded != null)
				ImageLoaded (this, EventArgs.Empty);
		}

		global::Android.Graphics.Bitmap CreateReflectedBitmap (global::Android.Graphics.Bitmap bm)
		{
			global::Android.Graphics.Bitmap reflectionImage = null;
			global::Android.Graphics.Bitmap bitmapWithReflection = null;
			global::Android.Graphics.Canvas canvas = null;
			global::Android.Graphics.LinearGradient shader = null;

			try 
			{
				if (ReflectionHeight == 0)
					return bm;

				// A negative height becomes the full bitmap height and is stored back in the
				// property.
				if(ReflectionHeight <= 0)
					ReflectionHeight = bm.Height;

				try 
				{
					// The bottom ReflectionHeight rows are copied upside down; if this throws, the
					// result holds only the original and the gradient.
					reflectionImage =  global::Android.Graphics.Bitmap.CreateBitmap (bm, 0, bm.Height-ReflectionHeight, bm.Width, ReflectionHeight, _flipMat, false);
				}
				catch(Exception E) {
					D.Warn (E);
				}

				// Example: a 400x300 source with gap 0 and full-height reflection gives a 400x600
				// bitmap.
				bitmapWithReflection = global::Android.Graphics.Bitmap.CreateBitmap (bm.Width, bm.Height + ReflectionGap + ReflectionHeight, global::Android.Graphics.Bitmap.Config.Argb8888);

				canvas = new global::Android.Graphics.Canvas (bitmapWithReflection);
				canvas.DrawBitmap (bm, 0f, 0f, null);

				if(reflectionImage != null)
					canvas.DrawBitmap (reflectionImage, 0f, bm.Height + ReflectionGap, null);

				shader = new global::Android.Graphics.LinearGradient (
					0f, bm.Height, 0f,
					bitmapWithReflection.Height + ReflectionGap, _reflectionColorTop, _reflectionColorBottom,
					global::Android.Graphics.Shader.TileMode.Clamp);

				var b = _gradientPaint.SetShader (shader);

				canvas.DrawRect (0f, bm.Height, bm.Width,
					bitmapWithReflection.Height + ReflectionGap, _gradientPaint);
			}
			catch(Exception E) {
				// On failure this returns null, so SetImage falls back to the original drawable.
				bitmapWithReflection.SafeRecycle ();
				bitmapWithReflection = null;
				D.WriteException (E);
			}
			finally {
				// The temporary bitmap, canvas and shader are released in every case; only the
				// combined bitmap goes back to the caller.
				reflectionImage.SafeRecycle ();
				canvas.NotDisposed (c => c.Dispose ());
				shader.NotDisposed (s => s.Dispose ());
			}
		
			return bitmapWithReflection;
		}


		protected override void Dispose (bool disposing)
		{
			if(disposing)
			{
				Click -= _clickHandler;
				ImageLoaded.DeepUnsubscribeAll ();
				ImageLoaded = null;
				Drawable.RecyclableDispose (this);
				_imageBitmap.SafeRecycle ();
				_gradientPaint.Dispose ();
				_flipMat.Dispose ();
			}
			base.Dispose (disposing);
		}
	}
}

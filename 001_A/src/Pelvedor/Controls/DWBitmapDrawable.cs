using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Pelvedor.Controls
{
	/// <summary>
	/// A bitmap drawable that knows which image it shows (ImageID: the image id or cache key it was
	/// loaded under), so the image cache can tell whether it may be tinted and the caches can find
	/// it again.
	/// </summary>
	internal class DWBitmapDrawable : BitmapDrawable
	{
		protected DWBitmapDrawable(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// With a config the bitmap is kept in that pixel format (copied into it when it has another).
		/// </summary>
		internal DWBitmapDrawable(Bitmap bitmap, string imageId = "", Bitmap.Config config = null)
			: base(InConfig(bitmap, config))
		{
			ImageID = imageId ?? string.Empty;
			BitmapConfig = config;
		}

		static Bitmap InConfig(Bitmap bitmap, Bitmap.Config config)
		{
			if (bitmap == null || config == null || bitmap.IsRecycled || bitmap.GetConfig() == config)
				return bitmap;
			return bitmap.Copy(config, bitmap.IsMutable) ?? bitmap;
		}

		internal string ImageID { get; set; }

		/// <summary>
		/// The pixel format asked for this drawable (copies such as crops keep it); without one, the bitmap's own.
		/// </summary>
		internal Bitmap.Config BitmapConfig
		{
			get { return bitmapConfig ?? Bitmap?.GetConfig(); }
			set { bitmapConfig = value; }
		}
		Bitmap.Config bitmapConfig;
	}
}

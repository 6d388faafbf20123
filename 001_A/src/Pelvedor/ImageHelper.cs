#region Using Directives

using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using static Android.Views.View;
using static Pelvedor.ImageHelper;
using Exception = System.Exception;
using View = Android.Views.View;

#endregion

namespace Pelvedor
{
	internal static class ImageHelper
	{
        #region Static Methods

		/// <summary>
		/// Takes a screenshot of the screen
		/// </summary>
		/// <param name="requiredSize">The required dimensions of the on-screen image</param>
		/// <returns>The screenshot of the requested size, or the closest match</returns>
		internal static global::Android.Graphics.Bitmap TakeScreenshot (System.Drawing.SizeF requiredSize)
		{
			var callNotifier = new System.Threading.AutoResetEvent (false);
			Bitmap callScreen = null;
			// must run on window layout thread...
			UIManager.Execute(() =>
			{
				// Stored in a local so the waiting thread can read it after the signal.
				callScreen = TakeScreenshotFromScreen(requiredSize);
				callNotifier.Set ();
			});

			// wait no more than a second for a screenshot
			if (!callNotifier.WaitOne (1000))
			{
				// After a timeout, the result may still be null.
				Log.Trace ("Screen timed out");
			}

			return callScreen;
		}

		/// <summary>
		/// Converts the image to a JPEG in a byte array.
		/// </summary>
		/// <param name="image">The image to convert.</param>
		/// <returns>The converted image.</returns>
		internal static byte [] ConvertToJpeg(Bitmap image, int quality = 100)
		{
			if (image == null)
			{
				return null;
			}

			try
			{
				using (var ms = new MemoryStream())
				{
					// Compress returns false on failure. Execution then falls through to return
					// null.
					if (image.Compress(Bitmap.CompressFormat.Jpeg, quality, ms))
						return ms.ToArray();
				}
			}
			catch (OutOfMemoryException)
			{
				// Frees cached drawables when memory runs out, and the caller gets null.
				DrawableCache.LowMemory ();
			}
			catch (Exception ex)
			{
				Log.Warning (ex);
			}

			return null;
		}

		static string CleanType(this Object item)
		{
			if (item == null)
				return "<null>";
			// Builds a short type name for logging. For example, "MainActivity" becomes "Main".
			return (item.GetType().Name ?? string.Empty).Replace("Activity", string.Empty).Replace("ViewController", "VC");
		}

		/// <summary>
		/// Takes a screenshot of the screen
		/// </summary>
		/// <param name="requiredSize">The required dimensions of the on-screen image</param>
		/// <returns>The screenshot of the requested size, or the closest match</returns>
		internal static global::Android.Graphics.Bitmap TakeScreenshotFromScreen (System.Drawing.SizeF requiredSize)
		{
            global::Android.Graphics.Bitmap shot = null;
			try
			{
                // Retrieve the activity associated with the current application context
                global::Android.App.Activity currentActivity = Runtime.ApplicationInstance.CurrentActivity;

                // If the current activity is not null, find the root content view
                if (currentActivity != null)
                {
                    View contentView = currentActivity.FindViewById(global::Android.Resource.Id.Content);

                    // If the content view is not null, take a screenshot of it
                    if (contentView != null)
                    {
                        // ToSize truncates each dimension. For example, 320.7 x 480.9 becomes 320
                        // x 480.
                        int bitmapWidth = requiredSize.ToSize().Width;
                        int bitmapHeight = requiredSize.ToSize().Height;

                        // Create a bitmap from the content view's drawing cache
                        contentView.BuildDrawingCache();
                        shot = Bitmap.CreateScaledBitmap(contentView.DrawingCache, bitmapWidth, bitmapHeight, false);
                        return shot;
                    }
                }
            }
			catch (Exception ex)
			{
				Log.Warning(ex);
			}
			return shot;
		}

		#endregion
	}
}

using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Provider;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// The device camera as scripts and the app's web pages use it ("camera"): TakePicture opens
	/// the camera app (and, with allowCrop, the crop screen after it); TakePictureCompleted then
	/// gives the photo as a Bitmap, or null when none was taken.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal sealed class Camera
	{
		/// <summary>
		/// Request codes of the two screens, so that their results are told apart.
		/// </summary>
		const int RequestTakePicture = 1;
		const int RequestCrop = 2;

		public event EventHandler<ResultEventArgs> TakePictureCompleted;

		[PelvedorMethod, CompletedEvent("TakePictureCompleted")]
		public async void TakePicture(bool allowCrop)
		{
			Bitmap picture = null;
			try
			{
				var context = global::Android.App.Application.Context;
				// The camera writes the photo to this URI; it is read back from there.
				var uri = ImageUtils.CreateImagePath(context);
				var capture = new Intent(MediaStore.ActionImageCapture);
				capture.PutExtra(MediaStore.ExtraOutput, uri);
				await UIManager.StartActivityForResultAsync(capture, RequestTakePicture);

				if (allowCrop)
				{
					var crop = new Intent("com.android.camera.action.CROP");
					crop.SetDataAndType(uri, "image/*");
					crop.AddFlags(ActivityFlags.GrantReadUriPermission);
					crop.PutExtra("crop", "true");
					crop.PutExtra(MediaStore.ExtraOutput, uri);
					await UIManager.StartActivityForResultAsync(crop, RequestCrop);
				}

				// A cancelled capture leaves nothing to decode, which gives null.
				using (var stream = context.ContentResolver.OpenInputStream(uri))
					picture = stream != null ? await BitmapFactory.DecodeStreamAsync(stream) : null;
			}
			catch (Exception ex)
			{
				Log.Warning("Camera: taking a picture failed: {0}", ex.Message);
			}

			var handler = TakePictureCompleted;
			if (handler != null)
				handler(this, new ResultEventArgs(picture));
		}
	}
}

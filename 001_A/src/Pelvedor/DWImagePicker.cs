/*
 * An Android view that lets the user pick a photo from the gallery or take one with the camera,
 * then shows a thumbnail and stores the image as an encoded string in Value. A tap opens a list
 * dialog, and the tapped item starts either the camera or the chooser activity. The returned Uri
 * goes through a two-pass decode in HandleImage, then to HandleCrop, which rotates, builds the
 * thumbnail and encodes bytes on a background task. CompressImageAndSetValue writes Value as plain
 * base64 or gzip-plus-base64, which GetImageBytes reads back. Bind pushes Value into the bound
 * WSInputParameter, and UpdatePhoto draws an image that the parameter already holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Drawing;
using System.Net;

using Android.App;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using Android.Provider;
using Android.Content;
using Android.Database;
using Android.Util;

using Java.IO;

using Debug = System.Diagnostics.Debug;
using Uri = Android.Net.Uri;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// A vertical LinearLayout: the image frame with its centred spinner comes first, and the
	/// placeholder label sits below it; Click is registered on the layout itself.
	/// </summary>
	internal class DWImagePicker : LinearLayout,
	                             ILayoutTemplateControl,
	                             IInputControl
	{
		#region Members

		/// <summary>
		/// Set once in Setup; if the constructor gets no style, Style.FetchByContext supplies one.
		/// The icon tint and the label colour are read from it.
		/// </summary>
		internal Style Style { get; private set; }

		DWLabel placeHolderLabel;
		DWImageView ivImage;
		FrameLayout imageFrame;
		ProgressBar prgIndicator;

		/// <summary>
		/// Location created just before the camera is launched and passed as its output target,
		/// then read back once the activity returns.
		/// </summary>
		global::Android.Net.Uri imageUri;
		List<string> dialogItems;
		AlertDialog dialog;
		string text;

		/// <summary>
		/// Positions of the items in the list last built by DisplaySourcePopup, compared with the
		/// tapped position in ListClicked; -1 can never equal a tapped position.
		/// </summary>
		int deleteIndex = -1;
		int cancelIndex = -1;
		int cameraIndex = -1;
		int galeryIndex = -1;

		/// <summary>
		/// Target that Bind writes Value into; while it is null, Bind and UpdatePhoto return at
		/// once.
		/// </summary>
		WSInputParameter parameterBinding;
		bool updateFromBinding;

		#endregion

		#region Constructors

		/// <summary>
		/// Used by the Android runtime to wrap an existing Java instance; Setup does not run, so
		/// Style and the child views stay null.
		/// </summary>
		public DWImagePicker(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{ }

		public DWImagePicker(Context ctx)
			: this(ctx, null)
		{ }

		public DWImagePicker(Context ctx, Style style)
			: base(ctx)
		{
			// Text becomes the title of the source dialog.
			Text = L.S["Please select the image you want to use"];

			Setup(style);
		}

        public DWImagePicker(Context ctx, IControlDataBinding dataBinding, Style style)
			: base(ctx)
		{
			Text = L.S["Please select the image you want to use"];

			Binding = dataBinding;
			Setup(style);
		}

		/// <summary>
		/// Builds the frame at the height from AndroidExtensions.Ios(80), stacks the image and a
		/// hidden spinner in it, adds the placeholder label under it and hooks the click handler.
		/// </summary>
		void Setup(Style style)
		{
			this.Style = style ?? Style.FetchByContext(Context);
			Orientation = Orientation.Vertical;

			this.SetBackgroundColor (ColorUtil.FromAlpha (global::Android.Graphics.Color.White, 0.8f));
			imageFrame = new FrameLayout (Context);
			imageFrame.LayoutParameters = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, AndroidExtensions.Ios (80));

			ivImage = new DWImageView (Context);
			ivImage.MatchParent ().Clickable = true;
			ivImage.SetScaleType (global::Android.Widget.ImageView.ScaleType.CenterInside);
			ivImage.SetAdjustViewBounds (true);

			// Tinted placeholder icon; Clear restores this same drawable and padding once a picked
			// image is removed.
			ivImage.SetImageDrawable (Context.Resources.GetDrawable (Resource.Drawable.dwphoto).MakeColoredIcon ((int)this.Style.TextEntryColor));
			ivImage.SetPadding (10, 10, 10, 10);
			ivImage.SetMargin (3);

			prgIndicator = new global::Android.Widget.ProgressBar (Context);
			prgIndicator.Indeterminate = true;
			prgIndicator.Visibility = global::Android.Views.ViewStates.Gone;
			FrameLayout.LayoutParams _prgLP = new global::Android.Widget.FrameLayout.LayoutParams (FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.WrapContent);
			_prgLP.Gravity = GravityFlags.Center;
			prgIndicator.LayoutParameters = _prgLP;

			imageFrame.AddView (ivImage);
			imageFrame.AddView (prgIndicator);

			AddView (imageFrame);

			placeHolderLabel = new DWLabel(Context) { Text = L.S["Please select an image"] };
			placeHolderLabel.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			placeHolderLabel.Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
			placeHolderLabel.SetTextColor(this.Style.SubTitleColor);
			AddView (placeHolderLabel);

            // Removed again in Dispose.
            Click += HandleClick;
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Returns the view to its empty look and sets Value to null. Because Bind runs with a null
		/// Value, a parameter that still holds an image is drawn again rather than overwritten.
		/// HandleImage also lands here when there is no Uri or when an exception is thrown.
		/// </summary>
		void Clear()
		{
			ivImage.Clear();
			ivImage.SetImageDrawable(Context.Resources.GetDrawable(Resource.Drawable.dwphoto).MakeColoredIcon((int)this.Style.TextEntryColor));
			ivImage.SetPadding(10, 10, 10, 10);
			ivImage.Invalidate();
			imageFrame.SetHeight(AndroidExtensions.Ios(80));
			imageFrame.Invalidate();

			Value = null;
			Bind();

			placeHolderLabel.Visibility = ViewStates.Visible;
		}

		void ShowProgressIndicator()
		{
			// prgIndicator is null when Setup never ran, as with the JNI constructor.
			if (prgIndicator == null)
				return;
			
			prgIndicator.Visibility = ViewStates.Visible;
		}

		void HideProgressIndicator()
		{
			if (prgIndicator == null)
				return;

			prgIndicator.Visibility = ViewStates.Gone;
		}

		void HandleClick (object sender, EventArgs e)
		{
			// The Clear item is offered only once Value holds something.
			DisplaySourcePopup(Text, Value != null);
		}

		public event Action OnDispose;
		/// <summary>
		/// When disposing is true, OnDispose is passed to Dispatch and Unwire and then set to null,
		/// so the event keeps no subscribers, and the click handler is detached.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
            {
				OnDispose.Dispatch();
				OnDispose.Unwire();
				OnDispose = null;

                Click -= HandleClick;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Rebuilds the items on every call. Without Clear: gallery 0, camera 1, cancel 2. With
		/// Clear: gallery 0, camera 1, delete 2, cancel 3. Cancel has no branch in ListClicked, so
		/// tapping it just closes the dialog.
		/// </summary>
		protected void DisplaySourcePopup (string title, bool showDelete = false)
		{
			dialogItems = new List<string>();
			galeryIndex = dialogItems.Count;
			dialogItems.Add(L.S["Choose from library"]);
			cameraIndex = dialogItems.Count;
			dialogItems.Add(L.S["Take photo"]);

			if (showDelete)
			{
				deleteIndex = dialogItems.Count;
				dialogItems.Add(L.S["Clear"]);
			}

			cancelIndex = dialogItems.Count;
			dialogItems.Add(L.S["Cancel"]);

			using (var builder = new AlertDialog.Builder (Context))
			{
				// The builder is disposed when the using block ends; the created dialog is kept in
				// the dialog field.
				dialog = builder.SetTitle (title).SetItems (dialogItems.ToArray (), ListClicked).Create ();
				dialog.Show ();
			}
		}
		
		/// <summary>
		/// Both dispatch methods are async void, so an exception they raise is not caught by this
		/// try block; it covers the delete branch.
		/// </summary>
		void ListClicked (object sender, DialogClickEventArgs e)
		{
			try
			{
				if (e.Which == cameraIndex)
				{
					dispatchTakePictureIntent ();
				} 
				else if (e.Which == galeryIndex)
				{
					dispatchSelectPicture ();
				}
				else if (e.Which == deleteIndex)
				{
					// The bound parameter is emptied first, else Bind shows the photo it holds again.
					ParameterBinding?.SetValue(null, true);
					Clear();
				}
			}
			catch (Exception ex)
			{
				System.Log.Error (ex);
			}
		}

		/// <summary>
		/// Request codes passed to StartActivityForResultAsync to tell the two activity launches
		/// apart.
		/// </summary>
		static int REQUEST_TAKE_PHOTO = 1;
		static int REQUEST_SELECT_PICTURE = 3;

		/// <summary>
		/// Returns quietly when camera permission is not granted, and does nothing when no activity
		/// can handle ActionImageCapture. Otherwise the camera writes to imageUri, and HandleImage
		/// reads from it once the awaited activity call completes.
		/// </summary>
		async void dispatchTakePictureIntent ()
		{
			var grantResult = await PermissionsManager.CheckPermissionAsync (Permissions.Camera);
			if (!grantResult.AllGranted)
				return;
			
			var takePictureIntent = new Intent (MediaStore.ActionImageCapture);

			if (takePictureIntent.ResolveActivity (Context.PackageManager) != null)
			{
				imageUri = ImageUtils.CreateImagePath (Context);
				takePictureIntent.PutExtra (MediaStore.ExtraOutput, imageUri);
				await UIManager.StartActivityForResultAsync (takePictureIntent, REQUEST_TAKE_PHOTO);

				HandleImage (imageUri);
			}
		}

		/// <summary>
		/// A null return intent leaves the control unchanged; a returned intent with null Data
		/// reaches HandleImage, which clears.
		/// </summary>
		async void dispatchSelectPicture ()
		{
			var intent = new Intent ();
			intent.SetType ("image/*");
			intent.SetAction (Intent.ActionGetContent);

			var returnIntent = await UIManager.StartActivityForResultAsync (Intent.CreateChooser (intent, L.S["Choose from library"]), REQUEST_SELECT_PICTURE);
			if (returnIntent != null)
				HandleImage (returnIntent.Data);
		}

		/// <summary>
		/// Decodes twice. The first pass reads only the dimensions, and the second decodes with a
		/// sample size taken from them. Example: a 4000x3000 image with ImageWidth = ImageHeight =
		/// 1000 gives width ratio 4 and height ratio 3, so 3 is used; taking the smaller ratio
		/// keeps both sides at or above the limits. With the default 0 limits, both ratios are 1
		/// and the image is decoded at full size.
		/// </summary>
		async void HandleImage (Uri uri)
		{
			try
			{
				if (uri == null)
				{
					System.Log.Info("ImagePicker: No picture data provided");
					Clear();
					return;
				}

				// Each limit is capped at 2500; for example, an ImageWidth of 3000 gives 2500.
				int maxWidth = Math.Min (2500, ImageWidth);
				int maxHeight = Math.Min (2500, ImageHeight);

				// Allows us to determine the optimal size
				BitmapFactory.Options bmOptions = new BitmapFactory.Options ();
				bmOptions.InJustDecodeBounds = true;

				using(var stream = Context.ContentResolver.OpenInputStream (uri))
					await BitmapFactory.DecodeStreamAsync (stream, null, bmOptions);

				// Calculate InSampleSize
				int widthRatio = maxWidth > 0 ? (bmOptions.OutWidth / maxWidth) : 1;
				// Integer division: an image smaller than the limits gives a ratio of 0.
				int heightRatio = maxHeight > 0 ? (bmOptions.OutHeight / maxHeight) : 1;
				int ratio = Math.Min(widthRatio, heightRatio);

				bmOptions.InJustDecodeBounds = false;
				bmOptions.InSampleSize = ratio;
				bmOptions.InPurgeable = true;

				using(var stream = Context.ContentResolver.OpenInputStream (uri))
				{
					var image = await BitmapFactory.DecodeStreamAsync (stream, null, bmOptions);

					string extension = "jpg";
					// A JPEG keeps "jpg"; any other decoded MIME type is stored as "png".
					if ((bmOptions.OutMimeType.Contains ("jpg") || bmOptions.OutMimeType.Contains ("jpeg")))
						extension = "jpg";
					else
						extension = "png";

					if (image != null)
						HandleCrop (image, extension, uri);
					else
						System.Log.Error("ImagePicker: Error decoding Bitmap");
				}
			}
			catch(Exception ex)
			{
				System.Log.Error ("ImagePicker: Error handling picture: {0}", ex.ToString ());
				Clear ();
			}
		}

		/// <summary>
		/// Locks the control and shows the spinner on the calling thread, then does the heavy work
		/// in Task.Run. Enabled and the spinner are restored at the end of the task or, if the task
		/// faults, by the continuation.
		/// </summary>
		void HandleCrop(Bitmap image, string extension, Uri uri)
		{
			Enabled = false;

			placeHolderLabel.Visibility = ViewStates.Gone;
			imageFrame.MatchParentHeight ();
			imageFrame.Invalidate ();
			
			ShowProgressIndicator ();
			ivImage.Clear ();

			try
			{
				// background run and reduce size, and costly method (scaling, lock/unlock)
				var workTask = Task.Run(() =>
				{
					if (this.IsDestroyed())
						return;

					// Rotate may destroy the passed bitmap and return a new one, so image is
					// reassigned and only the returned bitmap is used after this.
					image = Rotate(image, uri);

					// Thumbnail size comes from the view's current Width and Height, which are
					// read on the background thread.
					SizeF newSizeThumb = ImageUtils.CalculateResize(this.Width, this.Height, image.Width, image.Height);

					System.Log.Trace("Original size: {0}x{1}, newsize thumb {2}x{3}", image.Width, image.Height, newSizeThumb.Width, newSizeThumb.Height);
					var bmpThumb = ImageUtils.ResizeImageToBitmap(image, (int)newSizeThumb.Width, (int)newSizeThumb.Height, true);

					// View updates are posted to the UI thread; NotDestroyed guards against a view
					// that has already gone.
					UIManager.Execute (() =>
					{
						ivImage.NotDestroyed((img) =>
						{
							img.SetPadding(0, 0, 0, 0);
							img.SetImageBitmap(bmpThumb);
							img.Invalidate();
							img.RequestLayout();
						});
					});

					// PNG keeps the full bitmap bytes. For JPEG, ReduceByteSize hands back the
					// encoded bytes and a bitmap; the original is destroyed as well only when it
					// is a different object, so the same bitmap is never destroyed twice.
					byte[] resultData = null;
					if (extension.ToLower() == "png")
					{
						resultData = ImageUtils.BitmapToByteArray(image);
						image.Destroy();
					}
					else
					{
						Bitmap newBitmap = ImageUtils.ReduceByteSize(image, 4194304, out resultData);
						newBitmap.Destroy ();

						if (newBitmap != image)
							image.Destroy ();
					}

					System.Log.Debug("Uncompressed size: '{0}'", resultData.Length);
					// Runs on the background thread, so Value is set and Bind runs off the UI
					// thread.
					CompressImageAndSetValue(extension, resultData);

					UIManager.Execute(() =>
					{
						Enabled = true;
						HideProgressIndicator();
					});
				});

				workTask.ConfigureAwait(false);
				// Runs only when the work task faults; it logs the error and unlocks the control.
				workTask.ContinueWith(t =>
				{
					System.Log.Error("ImagePicker: Error cropping image: {0}", t.Exception.ToString ());
					UIManager.Execute(() =>
					{
						Enabled = true;
						HideProgressIndicator();
					});
				}, TaskContinuationOptions.OnlyOnFaulted);
			}
			catch(Exception ex)
			{
				System.Log.Error("ImagePicker: Error cropping image: {0}", ex.ToString ());
			}
		}

		/// <summary>
		/// A null Uri, or an angle of 0 or -1, returns the bitmap unchanged. CreateBitmap may
		/// return the source bitmap itself, so the source is destroyed only when a new one came
		/// back. Any exception, including one from GetAngle, is logged and the bitmap is returned
		/// as it is.
		/// </summary>
		Bitmap Rotate(Bitmap bmp, Uri uri)
		{
			if (uri == null)
				return bmp;
			
			try
			{
				var angle = GetAngle (uri);
				if (angle > 0)
				{
					using (var matrix = new Matrix ())
					{
						matrix.PostRotate (angle);
						var dstBmp = Bitmap.CreateBitmap (bmp, 0, 0, bmp.Width, bmp.Height, matrix, true);

						if (dstBmp != bmp)
							bmp.Destroy ();
						
						return dstBmp;
					}
				}
			}
			catch(Exception ex)
			{
				System.Log.Error (ex);
			}

			return bmp;
		}

		/// <summary>
		/// First reads the "orientation" column from the content resolver. Any row count other than
		/// 1 returns -1 at once, with no EXIF check (the finally block still closes the cursor). A
		/// value of 0, or a failed query, falls back to the EXIF tag: 6 gives 90, 3 gives 180, 8
		/// gives 270, and anything else gives 0. Exceptions from the EXIF read are not caught here.
		/// </summary>
		int GetAngle(Uri uri)
		{
			ICursor cursor = null;
			var orientation = 0;

			try
			{
				cursor = Application.Context.ContentResolver.Query (uri, new []{"orientation"}, null, null, null);
				if (cursor.Count != 1)
					return -1;

				cursor.MoveToFirst ();
				orientation = cursor.GetInt (0);
			}
			catch(Exception ex)
			{
				System.Log.Error (ex);
			}
			finally
			{
				if (cursor != null)
				{
					cursor.Close ();
					cursor.Dispose ();
				}
			}

			if (orientation <= 0)
			{
				int o2 = new global::Android.Media.ExifInterface (GetPath (uri)).GetAttributeInt (global::Android.Media.ExifInterface.TagOrientation, (int)global::Android.Media.Orientation.Normal);
				if (o2 == 6)
					orientation = 90;
				else if (o2 == 3)
					orientation = 180;
				else if (o2 == 8)
					orientation = 270;
			}

			return orientation ;
		}

		/**
        * Get a file path from a Uri. This will get the the path for Storage Access
        * Framework Documents, as well as the _data field for the MediaStore and
        * other file-based ContentProviders.
        *
        * @param uri The Uri to query.
        */
        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <returns>The path.</returns>
        /// <param name="uri">URI.</param>
        public static string GetPath (Uri uri) 
		{
			// DocumentProvider
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat && DocumentsContract.IsDocumentUri (Application.Context, uri))
			{
				// ExternalStorageProvider
				if (IsExternalStorageDocument (uri)) 
				{
					// Document ids have the form "type:rest"; only "primary" is resolved. For
					// example, "primary:DCIM/a.jpg" gives the external storage directory plus
					// "/DCIM/a.jpg". Any other type falls through and returns null.
					var docId = DocumentsContract.GetDocumentId (uri);
					var split = docId.Split (':');
					var type = split [0];

					if ("primary".Equals (type, StringComparison.InvariantCultureIgnoreCase))
					{
						return global::Android.OS.Environment.ExternalStorageDirectory + "/" + split [1];
					}
				} else if (IsDownloadsDocument (uri)) { // DownloadsProvider

					var id = DocumentsContract.GetDocumentId (uri);
					// The document id is parsed as a long, so a non-numeric id throws out of
					// GetPath.
					var contentUri = ContentUris.WithAppendedId (Uri.Parse ("content://downloads/public_downloads"), long.Parse (id));

					return GetDataColumn (Application.Context, contentUri, null, null);
				} else if (IsMediaDocument (uri)) { // MediaProvider
					// The second part of the id becomes the _id argument; for example, "image:42"
					// queries _id=42. A type other than image, video or audio leaves contentUri
					// null.
					var docId = DocumentsContract.GetDocumentId (uri);
					var split = docId.Split (':');
					var type = split [0];

					Uri contentUri = null;
					if (SystemExtensions.In<string> (type, "image", "video", "audio"))
						contentUri = MediaStore.Images.Media.ExternalContentUri;

					string selection = "_id=?";
					string[] selectionArgs = new string[]
					{
						split [1]
					};

					return GetDataColumn (Application.Context, contentUri, selection, selectionArgs);
				}
			} else if ("content".Equals (uri.Scheme, StringComparison.InvariantCultureIgnoreCase))   // MediaStore (and general)
			{
				// Return the remote address
				if (IsGooglePhotosUri (uri))
					return uri.LastPathSegment;

				return GetDataColumn (Application.Context, uri, null, null);
			}
			else if ("file".Equals (uri.Scheme, StringComparison.InvariantCultureIgnoreCase))  // File
			{
				// A file-scheme Uri already holds the path.
				return uri.Path;
			}

			return null;
		}

		/**
		 * Get the value of the data column for this Uri. This is useful for
		 * MediaStore Uris, and other file-based ContentProviders.
		 *
		 * @param context       The context.
		 * @param uri           The Uri to query.
		 * @param selection     (Optional) Filter used in the query.
		 * @param selectionArgs (Optional) Selection arguments used in the query.
		 * @return The value of the _data column, which is typically a file path.
		 */
		public static string GetDataColumn(Context context, Uri uri, string selection, string[] selectionArgs)
		{
			// Returns the _data column of the first row. No row, a null cursor or an exception
			// (logged as a warning) gives null, and the cursor is closed in every case.
			ICursor cursor = null;
			String[] projection = { "_data" };

			try
			{
				cursor = Application.Context.ContentResolver.Query (uri, projection, selection, selectionArgs, null);
				if (cursor != null && cursor.MoveToFirst ())
					return cursor.GetString (cursor.GetColumnIndexOrThrow (projection [0]));
			}
			catch(Exception ex)
			{
				System.Log.Warning (ex);
			}
			finally
			{
				if (cursor != null)
				{
					cursor.Close ();
					cursor.Dispose ();
				}
			}

			return null;
		}


		/**
		 * @param uri The Uri to check.
		 * @return Whether the Uri authority is ExternalStorageProvider.
		 */
		public static bool IsExternalStorageDocument (Uri uri) 
		{
			// Exact, case-sensitive comparison against the Uri authority.
			return "com.android.externalstorage.documents".Equals (uri.Authority);
		}

		/**
		 * @param uri The Uri to check.
		 * @return Whether the Uri authority is DownloadsProvider.
		 */
		public static bool IsDownloadsDocument (Uri uri) 
		{
			return "com.android.providers.downloads.documents".Equals (uri.Authority);
		}

		/**
		 * @param uri The Uri to check.
		 * @return Whether the Uri authority is MediaProvider.
		 */
		public static bool IsMediaDocument (Uri uri) 
		{
			return "com.android.providers.media.documents".Equals (uri.Authority);
		}

		/**
		 * @param uri The Uri to check.
		 * @return Whether the Uri authority is Google Photos.
		 */
		public static bool IsGooglePhotosUri (Uri uri) 
		{
			return "com.google.android.apps.photos.content".Equals (uri.Authority);
		}
		#endregion

		#region Properties

		internal string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Decode limits used by HandleImage; 0 means no downsampling, and values above 2500 count
		/// as 2500.
		/// </summary>
		internal int ImageWidth { get; set; }
		internal int ImageHeight { get; set; }

		/// <summary>
		/// Chooses the Value format: gzip plus base64 when true, a base64 data URI when false.
		/// </summary>
		internal bool EnableGZipCompression { get; set; }

		void CompressImageAndSetValue(string extension, byte[] imageBytes)
		{
			if (EnableGZipCompression)
				SetValueWithGZipCompression(extension, imageBytes);
			else
				SetValueWithBase64Encoding(extension, imageBytes);
		}

		void SetValueWithBase64Encoding(string extension, byte[] imageBytes)
		{
			// Produces "data:image/png;base64, " followed by the data, with a space after the
			// comma that GetImageBytes skips.
			Value = string.Format("data:image/{0};base64, {1}", extension.ToLower(), Convert.ToBase64String(imageBytes));
			Bind();
		}

		void SetValueWithGZipCompression(string extension, byte[] imageBytes)
		{
			using (var memory = new MemoryStream())
			{
				// IsStreamOwner is false, so disposing the gzip stream writes its ending without
				// closing memory, and ToArray then returns the complete compressed data.
				using (var input = new GZipOutputStream(memory) { IsStreamOwner = false })
					input.Write(imageBytes, 0, imageBytes.Length);

				var arr = memory.ToArray();

				Value = string.Format("compressed/gzip[data/{0}]:{1}", extension.ToLower(), Convert.ToBase64String(arr));
				Bind();
			}
		}

		/// <summary>
		/// Reverses both Value formats. For "data:image/...", everything after the comma plus its
		/// following space is decoded. For "compressed...", the text after the first colon is
		/// decoded and gunzipped. Null, empty or any other prefix returns an empty array.
		/// </summary>
		internal static byte[] GetImageBytes(string value)
		{
			if (string.IsNullOrEmpty(value))
				return new byte[] { };
			if (value.StartsWith("data:image/"))
			{
				var base64 = value.Substring(value.IndexOf(',') + 2);
				return Convert.FromBase64String(base64);
			}
			else if (value.StartsWith("compressed"))
			{
				using (var memory = new MemoryStream(Convert.FromBase64String(value.Substring(value.IndexOf(':') + 1))))
				using (var result = new MemoryStream())
				{
					var entry = new GZipInputStream(memory);
					entry.CopyTo(result);
					entry.Close();
					return result.ToArray();
				}
			}
			else
				return new byte[] { };
		}

        public bool IsRequired { get; set; }
		public string DataType { get; set; }

		public WSInputParameter ParameterBinding { get { return parameterBinding; } set { parameterBinding = value; } }

		/// <summary>
		/// If Value is empty while the parameter holds an image, the parameter is left unchanged
		/// and its image is drawn instead. Otherwise Value is written with the property-changed
		/// event raised. The return value of Validate is not used here.
		/// </summary>
		public void Bind()
		{
			if (ParameterBinding == null)
				return;

			Validate();

			var newValue = GetValue();
			var currentValue = ParameterBinding.GetValue();

			if (string.IsNullOrEmpty(newValue as string) && !string.IsNullOrEmpty(currentValue as string))
			{
				UpdatePhoto();
				return;
			}

			ParameterBinding.SetValue(GetValue(), suppressPropertyChangedEvent: false);
		}

		/// <summary>
		/// A non-required control is valid whatever Value holds; a required one needs a string
		/// Value that decodes to more than 5 bytes.
		/// </summary>
		public bool Validate()
		{
			bool isValid = true;

			if (IsRequired)
				isValid = Value is string && GetImageBytes((string)Value).Length > 5;

			return isValid;
		}

		public bool Validate(out string errorMessage)
		{
			// No message text is produced; the caller gets an empty string with either result.
			errorMessage = string.Empty;

			return Validate();
		}

		/// <summary>
		/// Clear is posted to the UI thread through UIManager.Execute.
		/// </summary>
		public void Reset()
		{
			ResetInternal();
		}

		public object GetValue()
		{
			return Value;
		}

		public IControlDataBinding Binding { get; set; }
		#endregion

		#region Value
		/// <summary>
		/// Holds null or one of the two string formats written by the encoding methods.
		/// </summary>
		public object Value { get; set; }

        private void ResetInternal()
        {
            UIManager.Execute(() =>
            {
                Clear();
            });
        }
		#endregion

		/// <summary>
		/// Draws the parameter's image without changing Value. A "data" value is cut after "base64,
		/// " (any case) and decoded on the calling thread. An absolute URI is downloaded with
		/// WebClient on a background task, and download errors are logged. A data value that does
		/// not decode to a bitmap shows nothing.
		/// </summary>
		void UpdatePhoto()
		{
			if (ParameterBinding == null)
				return;

			var parameterValue = ParameterBinding.GetValue() as string;
			if (string.IsNullOrEmpty(parameterValue))
				return;

			System.Uri uri;
			if ((parameterValue).StartsWith("data"))
			{
				if ((parameterValue).IndexOf("Base64, ", StringComparison.OrdinalIgnoreCase) >= 0)
					parameterValue = parameterValue.Substring((parameterValue).IndexOf("Base64, ", StringComparison.OrdinalIgnoreCase) + 8);

				var bytes = Base64.Decode(parameterValue, Base64Flags.Default);
				var data = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
				if (data != null)
				{
					UIManager.Execute(() =>
					{
						placeHolderLabel.Visibility = ViewStates.Gone;
						ivImage.NotDestroyed((img) =>
						{
							img.SetPadding(0, 0, 0, 0);
							img.SetImageBitmap(data);
							img.Invalidate();
							img.RequestLayout();
						});
					});

					return;
				}
			}
			else if (System.Uri.TryCreate (parameterValue, UriKind.Absolute, out uri))
			{
				Task.Run (() =>
				{
					try
					{
						using (var wc = new WebClient ())
						{
							var bytes = wc.DownloadData (parameterValue);
							if (bytes != null && bytes.Length > 0)
							{
								var data = ImageUtils.LoadFromData (bytes);
								if (data != null)
								{
									UIManager.Execute (() =>
									{
										placeHolderLabel.Visibility = ViewStates.Gone;
										ivImage.NotDestroyed((img) =>
										{
											img.SetPadding (0, 0, 0, 0);
											img.SetImageDrawable (data);
											img.Invalidate ();
											img.RequestLayout ();
										});
									});
								}
							}
						}
					}
					catch (Exception ex)
					{
						System.Log.Error (ex);
					}
				});

				return;
			}
		}
	}
}

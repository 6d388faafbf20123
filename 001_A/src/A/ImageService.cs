namespace A {
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using Android.Graphics;
	using Android.Graphics.Drawables;
	using Android.Views;

	/// <summary>
	/// This class is internal to handle smartIcons and all kind of caching mechanisms.
	/// </summary>
	internal sealed class ImageService {
		private const int MaxCopyRetries = 2;
		private const int RetryDelay = 50;
		public ImageService () {
		}

		/// <summary>
		/// A regular expression used to find the image size in an URI or url.
		/// </summary>
		private static Regex ImageSizeRegex = new Regex (IPC.D(139452), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		/// <summary>
		/// Tracks the native handles of drawables passed to CacheDrawable so IsCached can recognise
		/// them by handle.
		/// </summary>
		private static HashSet<IntPtr> CachedHandles = new HashSet<IntPtr> ();
		/// <summary>
		/// Create a copy of the input bitmap with a recursive <paramref name="retries"/> parameter.
		/// This method exists because for "some reason", there are *many* OutOfMemoryExceptions thrown when
		/// copying bitmaps, and because our teams dont have an infinite heap, doing this operation might at times
		/// freeze the app if the method simply loops for hours.
		/// That's why I've decided to prefer a copy over a non-copy, and that's why after a specific amount of retries,
		/// the copy is simply not executed.
		/// </summary>
		/// <param name="bitmap">The bitmap to copy</param>
		/// <param name="retries">The amount of retries after an OutOfMemoryException</param>
		internal static Bitmap CopyBitmap (Bitmap bitmap, int retries = MaxCopyRetries) {
			try {
				if (Pelvedor.AndroidExtensions.D ((Java.Lang.Object)bitmap) || bitmap.Width == 0 || bitmap.Height == 0) {
					return null;
				}

				return bitmap.Copy (bitmap.GetConfig (), true);
			} catch (Java.Lang.OutOfMemoryError) {
				MZF.jlw ();
				if (retries > 0) {
					System.Threading.Thread.Sleep (RetryDelay);
					return ImageService.CopyBitmap (bitmap, --retries);
				}
				IIL.C (IPC.D (139025), new object[0]);
			} catch (Exception exception) {
				IIL.D (exception);
			}
			return null;
		}

		/// <summary>
		/// Creates a image request, and returns a <see cref="CX"/> object which you can optionally check
		/// for its resulting values. Use this to initialize an image from the image service with a complete
		/// bitmapped file.
		/// </summary>
		/// <param name="view">An image view to address.</param>
		/// <param name="url">The URL of the program (or image/drawable) to load.</param>
		/// <param name="requestSize">The requested image size.</param>
		/// <param name="cacheMode">The requested cache mechanism/dynamics post-loading.</param>
		public CX D (View view, string url, Pelvedor.ImageRequestSize requestSize = Pelvedor.ImageRequestSize.Mobile, Pelvedor.CacheMode cacheMode = Pelvedor.CacheMode.Lru) {
			return this.D (view, url, System.Drawing.Size.Empty, requestSize, cacheMode);
		}

		/// <summary>
		/// Creates a image request, and returns a <see cref="CX"/> object which you can optionally check
		/// for its resulting values. Use this to initialize an image from the image service with a complete
		/// bitmapped file.
		/// </summary>
		/// <param name="view">An image view to address.</param>
		/// <param name="url">The URL of the program (or image/drawable) to load.</param>
		/// <param name="dimensions">The requested dimensions.</param>
		/// <param name="requestSize">The requested image size.</param>
		/// <param name="cacheMode">The requested cache mechanism/dynamics post-loading.</param>
		public CX D (View view, string url, System.Drawing.Size dimensions, Pelvedor.ImageRequestSize requestSize = Pelvedor.ImageRequestSize.Mobile, Pelvedor.CacheMode cacheMode = Pelvedor.CacheMode.Lru) {
			if (string.IsNullOrEmpty (url))
				return null; 
			var imageCache = UB.Q.ImageCache;
			if (imageCache == null) {
				IIL.R (IPC.D (114461), new object[0]);
				return null;
			}
			string securePath, destinationPath;
			//Set input to be tolerant
			var tolerantUrl = OEL.C(url) ? url : url.ToLower (CultureInfo.InvariantCulture);

			if (tolerantUrl.StartsWith (IPC.D (139132))) {
				// The original url is kept for loading the file, since lower-casing could change
				// the path on a case-sensitive file system.
				var localImage = new CX (ALF.D (Drawable.CreateFromPath (url), tolerantUrl));
				localImage.D = view;
				localImage.ImageUrl = url;
				localImage.ImageID = url;
				localImage.Dimensions = dimensions;
				localImage.Size = requestSize;
				localImage.D = cacheMode;

				return localImage;
			}
			if (tolerantUrl.StartsWith (IPC.D (139171))) {
				var packageName = Android.App.Application.Context.PackageName;
				var id = Android.App.Application.Context.Resources.GetIdentifier (
					Enumerable.LastOrDefault (url.Split (':')), IPC.D (139190), packageName);
				if (0 == id) {
					IIL.D (IPC.D (139207), new object[] { tolerantUrl, packageName });
					return null;
				}
				var drawableImage = new CX (QZF.D (id));
				drawableImage.D = view;
				drawableImage.ImageUrl = url;
				drawableImage.ImageID = url;
				drawableImage.Dimensions = dimensions;
				drawableImage.Size = requestSize;
				drawableImage.D = cacheMode;

				return drawableImage;
			}
			//Resolve image size from the url
			if (ImageSizeRegex.IsMatch (url)) {
				var sizeName = ImageSizeRegex.Match (url).Groups[IPC.D (139343)].Value;
				// An unknown size name falls back to Mobile, and the size marker is then removed
				// from the url so the remaining text can be parsed as a Guid.
				if (!Enum.TryParse (sizeName, out requestSize)) {
					requestSize = Pelvedor.ImageRequestSize.Mobile;
				}
				//Remove the size part from the url
				url = url.Replace (string.Format (IPC.D (139352), sizeName), string.Empty);
			}

			//It is a GUID, resolve the path of the stored image
			Guid guid = Guid.Empty;
			if (Guid.TryParse (url, out guid)) {
				securePath = AVL.D (guid.ToString (), (int)requestSize, default(Guid?), false);
				// For a Guid, Mobile requests use the url itself as the cache id, while other
				// sizes add the size name so each size is cached separately.
				destinationPath = requestSize == Pelvedor.ImageRequestSize.Mobile ? url : string.Format (IPC.D (139361), url, Enum.ToObject (typeof(Pelvedor.ImageRequestSize), requestSize));
			} else {
				//Else is no Guid, that means we can access the URL directly and get the image.
				securePath = AVL.D (url, (int)requestSize, default(Guid?));
				// A hash-code id depends on the runtime and can collide, so two different urls may
				// share one cache entry.
				destinationPath = securePath.GetHashCode ().ToString ();
			}
			string fallBackOutputPath = null;
			var request = new HTF (destinationPath, securePath, string.Concat (destinationPath, IPC.D (121381)), "") { FallBackOutputPath = fallBackOutputPath };
			if (request.WebHeaderCollection == null)
				request.WebHeaderCollection = new System.Net.WebHeaderCollection ();
			if (request.WebHeaderCollection != null) {
				// The header is added only if missing, so an existing value is never overwritten.
				if (!request.WebHeaderCollection.AllKeys.Contains (IPC.D (139376)))
					request.WebHeaderCollection.Add (IPC.D (139376), IPC.D (139397));
			}
			// Width and height arguments are sent only when explicit dimensions were given.
			if (dimensions != System.Drawing.Size.Empty) {
				request.Arguments[IPC.D (139418)] = dimensions.Width;
				request.Arguments[IPC.D (86190)] = dimensions.Height;
			}
			var imageRequest = new CX ();
			imageRequest.D = view;
			imageRequest.ImageID = destinationPath;
			imageRequest.ImageUrl = url;
			imageRequest.Request = request;
			imageRequest.Dimensions = dimensions;
			imageRequest.Size = requestSize;
			imageRequest.D = cacheMode;
			return imageRequest;
		}

		/// <summary>
		/// Checks whether an id can be parsed to a Guid and then uses the <see cref="CanChangeColor(Guid)"/>
		/// method and returns its value.
		/// </summary>
		/// <returns><c>true</c>, if the color of the image can be changed, <c>false</c> otherwise.</returns>
		/// <param name="id">Image Request ID.</param>
		internal bool CanChangeColor (string id) {
			if (!string.IsNullOrEmpty (id)) {
				Guid imageId;
				if (Guid.TryParse (id, out imageId)) {
					return this.CanChangeColor (imageId);
				}
			}
			return false;
		}

		internal bool CanChangeColor (Guid id) {
			EDL image;
			image = null;
			if (AVL.MitaDex?.D?.PelveDorImages != null) {
				if ((image = AVL.MitaDex.D.PelveDorImages.FirstOrDefault (candidate => candidate.Id == id)) != null) {
					return image.CanChangeColor;
				}
			}
			return false;
		}

		/// <summary>
		/// Generates an unique id, based on the passed Drawable Instance and the two passed values,
		/// which is used as key by the cache.
		/// </summary>
		/// <returns>The unique identifier.</returns>
		/// <param name="drawable">Drawable.</param>
		internal static string GetUniqueId (Drawable drawable, int primary = -1, int secondary = -1) {
			var format = IPC.D (139429);
			// The key uses the drawable's native handle, so it only identifies the drawable while
			// that handle is in use, and the colors let one drawable have several cached tints.
			var handle = ((Java.Lang.Object)drawable).Handle;
			var uniqueId = ICF.D (format, handle.ToInt32 (), new object[]{primary, secondary});
			return uniqueId;
		}

		/// <summary>
		/// Applies some fancy colors
		/// </summary>
		/// <returns>Background drawable.</returns>
		internal static Task<Drawable> GetColoredDrawable (View view, Drawable drawable, int primary, int secondary, Pelvedor.CacheMode cacheMode = Pelvedor.CacheMode.Lru) {
			// This returns a null Task rather than a completed one, so callers must check for null
			// before awaiting.
			if (Pelvedor.AndroidExtensions.D ((Java.Lang.Object)drawable))
				return null;

			return MZF.D (view, ImageService.GetUniqueId (drawable, primary, secondary), () => QZF.D (drawable, primary, secondary, false), cacheMode);
		}

		/// <summary>
		/// Caches a drawable under the given key and remembers its handle.
		/// </summary>
		/// <returns>The drawable.</returns>
		/// <param name="drawable">Drawable.</param>
		/// <param name="key">Cache key.</param>
		internal static Drawable CacheDrawable (Drawable drawable, string key) {
			CachedHandles.Add (((Java.Lang.Object)drawable).Handle);
			MZF.jlu (key, drawable, Pelvedor.CacheMode.Persistent, (View)null);
			return drawable;
		}
		internal static Drawable GetDrawable (int resourceId) {
			if (resourceId == 0)
				return null;
			
			// Resources are cached persistently under their id as text; on a miss the drawable is
			// loaded once and cached under the same key.
			var drawable = MZF.D (resourceId.ToString (), Pelvedor.CacheMode.Persistent);
			if (drawable == null) {
				drawable = Android.App.Application.Context.Resources.GetDrawable (resourceId);
				ImageService.CacheDrawable (drawable, resourceId.ToString ());
			}
			return drawable;
		}

		internal static bool IsCached (Drawable drawable) {
			if (drawable != null)
				return ImageService.IsCached (drawable.Handle);
			return false;
		}

		internal static bool IsCached (IntPtr handle) {
			if (handle != IntPtr.Zero)
				return CachedHandles.Contains (handle);
			return false;
		}

		internal static Drawable GetTintedDrawable (Pelvedor.Style style, int resourceId, int color = int.MinValue) {
			style = style ?? Pelvedor.Style.D;
			// int.MinValue means no color was passed; only then is the color taken from the style
			// when it defines the entry.
			if (color == int.MinValue) {
				if (style.C (IPC.D (84869), true))
					color = style.D[IPC.D (84869)].ToArgb ();
			}

			return Pelvedor.AndroidExtensions.D<Drawable> (QZF.D (resourceId), color, false);
		}

		internal static LY CreateSelector (Pelvedor.Style style, int resourceId, Color highlightColor = default(Color), Color color = default(Color)) {
			var activeColor = highlightColor;
			// A default color counts as not given; the normal color is White unless the style
			// defines one.
			var normalColor = color == default(Color) ? Color.White : color;
			style = style ?? AVL.D.R;
			if (highlightColor == default(Color)) {
				if (style.C (IPC.D (84797), true))
					activeColor = style.D[IPC.D (84797)];
			}
			if (color == default(Color)) {
				if (style.C (IPC.D (84869), true))
					normalColor = style.D[IPC.D (84869)];
			}
			var selector = new LY ();

			// Selected and pressed must be added before the empty catch-all state, which matches
			// every state. With no highlight color they use the normal color at half opacity.
			if (activeColor != default(Color)) {
				selector.D (new int[]{global::Android.Resource.Attribute.StateSelected}, resourceId, activeColor);
				selector.D (new int[]{global::Android.Resource.Attribute.StatePressed}, resourceId, activeColor);
			} else {
				selector.D (new int[]{global::Android.Resource.Attribute.StateSelected}, resourceId, normalColor.WithOpacity (0.5f));
				selector.D (new int[]{global::Android.Resource.Attribute.StatePressed}, resourceId, normalColor.WithOpacity (0.5f));
			}
			selector.D (new int[]{ }, resourceId, normalColor);

			return selector;
		}

		#region outdated ImageService methods

		/// <summary>
		/// This method checks if the drawable instance is still available for editing,
		/// and applies the color.
		///
		/// Only use this method in combination with its Integer (Android color) value.
		/// </summary>
		/// <returns>The drawable.</returns>
		/// <param name="drawable">Drawable.</param>
		/// <param name="color">Color.</param>
		[System.Obsolete ("Use SetColor() Extension method")]
		internal static Drawable ApplyColor (Drawable drawable, int color) {
			if (!Pelvedor.AndroidExtensions.D ((Java.Lang.Object)drawable)) {
				if (!ALF.C (drawable))
					return drawable;
				return Pelvedor.AndroidExtensions.D<Drawable> (drawable, Pelvedor.AndroidExtensions.ToColor (color), false);
			}
			return null;
		}

		/// <summary>
		/// Make a <see cref="Bitmap"/> round.
		/// </summary>
		/// <param name="bitmap">The bitmap to make round.</param>
		public static Bitmap D (Bitmap bitmap) {
			Bitmap output = Bitmap.CreateBitmap (bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas (output);
			BitmapShader shader = new BitmapShader (bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);

			Paint paint = new Paint ();
			paint.AntiAlias = true;
			paint.Color = Color.Black;
			paint.SetShader (shader);

			RectF rect = new RectF (0.0f, 0.0f, bitmap.Width, bitmap.Height);

			// Corner radii of half the width and height turn the rectangle into an ellipse, which
			// is a circle only for a square bitmap; the shader paints the source bitmap inside it.
			canvas.DrawRoundRect (rect, bitmap.Width / 2, bitmap.Height / 2, paint);

			return output;
		}
		#endregion
	}
}

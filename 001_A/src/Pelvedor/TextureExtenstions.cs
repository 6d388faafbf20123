/*
 * Supplies drawables and bitmaps to views. It copies bitmaps with retries when memory runs out,
 * builds DWTexture objects from URIs, fetches and caches resource and resized drawables through
 * TextureCache, tints drawables from style colors and draws rounded bitmaps. GetTexture(view, uri,
 * ...) sorts URIs into file paths, package resources, and Guid or other cacheable images. Only the
 * last group gets an ImageRequest; the first two wrap their drawable directly. Drawables stored
 * through the key-based GetTexture are recorded by native handle in a static set that IsCached
 * reads, so that set and TextureCache hold state shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Exception = System.Exception;
using Object = Java.Lang.Object;
using Size = System.Drawing.Size;

namespace Pelvedor
{


    #region Bitmap Extensions
    /// <summary>
    /// Pelvedor extension
    /// </summary>
    internal sealed class TextureExtenstions
    {
        #region Constants
        /// <summary>
        /// After an out-of-memory error Copy retries at most this many times, so a bitmap gets up
        /// to three attempts in all (2, then 1, then 0 remaining).
        /// </summary>
        private const int RetryCount = 2;
        /// <summary>
        /// Milliseconds the calling thread is blocked between those attempts.
        /// </summary>
        private const int RetryDelay = 50;
        #endregion Constants

        #region Fields
        /// <summary>
        /// Its pattern must define a named group ImageRequestSize, which GetTexture reads to pull a
        /// size suffix out of ref URIs.
        /// </summary>
        private static Regex RefPathRegex = new Regex(StringTable.Get(138335), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Native handles of drawables stored through GetTexture(drawable, key), looked up by
        /// IsCached. No method in this class removes entries.
        /// </summary>
        private static HashSet<nint> _cachedTextures = new HashSet<nint>();
        #endregion Fields

        #region Methods

        /// <summary>
        /// Copies a bitmap, retrying when the heap is full
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="tryAgain"></param>
        /// <returns></returns>
        internal static Bitmap Copy(Bitmap bmp, int tryAgain = RetryCount)
        {
            try
            {
                // Empty or zero-sized bitmaps give null without any copy.
                if (bmp.IsEmpty() || bmp.Width == 0 || bmp.Height == 0) return null;
                // Copies into a mutable bitmap (true) with the source's config.
                return bmp.Copy(bmp.GetConfig(), true);
            }
            catch (Java.Lang.OutOfMemoryError)
            {
                // Clears the texture cache to free memory before the next attempt.
                var header = TextureCache.Clear();
                if (tryAgain > 0)
                {
                    System.Threading.Thread.Sleep(RetryDelay);
                    // tryAgain -= 1 passes the reduced count, so the recursion stops once it
                    // reaches zero.
                    return Copy(bmp, tryAgain -= 1);
                }

                StaticSender op = StaticSender.OperiationFail("Could not copy bitmap because of heap limit.");

            }
            catch (Exception ex)
            {

                StaticSender or = StaticSender.Ex(ex);
            }
            // Every failure path ends here, so callers must handle a null bitmap.
            return null;
        }

        public DWTexture GetTexture(View view, string uri, ImageRequestSize size = ImageRequestSize.Mobile, CacheMode cacheMode = CacheMode.Lru)
        {
            // Passes empty dimensions, so no width or height arguments are added to the request.
            return GetTexture(view, uri, Size.Empty, size, cacheMode);
        }

        public DWTexture GetTexture(View view, string uri, Size Dimensions, ImageRequestSize size = ImageRequestSize.Mobile, CacheMode cachemode = CacheMode.Lru)
        {

            // A null or empty URI gives null before the image cache is read.
            if (string.IsNullOrEmpty(uri))
                return null;

            var mgr = ServiceLocator.Current.ImageCache;

            if (mgr == null)
            {
                StaticSender l = StaticSender.OK("Image Manager cannot be null !");
                return null;
            }

            // Non-path URIs are lowercased with the invariant culture for the prefix checks and
            // keys below, while paths keep their case. The original uri is still what gets loaded
            // and stored on the texture.
            string documUri = PathHelper.IsPath(uri) ? uri : uri.ToLower(System.Globalization.CultureInfo.InvariantCulture);

            if (documUri.StartsWith("/"))
            {
                //When path start with a single slash then create a Ressourcediskfile
                var textureFromFile = new DWTexture(DrawableHelper.WithKey(Drawable.CreateFromPath(uri), documUri));
                // File textures use the raw path as both URL and ID, with no request attached.
                textureFromFile.OutputView = view;
                textureFromFile.ImageUrl = uri;
                textureFromFile.ImageID = uri;
                textureFromFile.Dimensions = Dimensions;
                textureFromFile.Size = size;
                textureFromFile.OriginalCacheMode = cachemode;
                return textureFromFile;
            }

            if (documUri.StartsWith("resx://"))
            {
                //When path starts with resx:// then read from the package resources
                var package = global::Android.App.Application.Context.PackageName;

                var resID = global::Android.App.Application.Context.Resources.
                    GetIdentifier(uri.Split(':').LastOrDefault(), "drawable", package);

                // GetIdentifier returns 0 when no drawable of that name exists in the package,
                // which becomes a report and a null result.
                if (resID == 0)
                {
                    StaticSender vg = StaticSender.Ex("Texture ressource '{0}' not found in package '{1}'", documUri, package);
                    return null;

                }
                var texture = new DWTexture(TextureLoader.Load(resID))
                {
                    OutputView = view,
                    ImageUrl = uri,
                    ImageID = uri,
                    Dimensions = Dimensions,
                    Size = size,
                    OriginalCacheMode = cachemode
                };
                return texture;
            }

            //get ref
            if (uri != null && uri.IndexOf("/ref", StringComparison.Ordinal) >= 0)
            {
                // A matching ref URI carries its size as a "/ref_" suffix. The captured name
                // replaces the requested size, and the suffix is removed from uri before the cache
                // key is built.
                if (RefPathRegex.IsMatch(uri))
                {
                    var e = RefPathRegex.Match(uri).Groups["ImageRequestSize"].Value;
                    // A suffix that is not a member of ImageRequestSize falls back to Mobile
                    // instead of keeping the caller's size.
                    if (!Enum.TryParse(e, out size))
                    {
                        size = ImageRequestSize.Mobile;
                    }
                    uri = uri.Replace(string.Format("/ref_{0}", e), string.Empty);
                }
            }

            Guid guid = Guid.Empty;


            string cacheFile;
            string uniq;

            // Guid URIs get a cache file named by the Guid. The key is the bare uri at Mobile size
            // and otherwise the uri, an underscore and the size name, so each size is cached under
            // its own key.
            if (Guid.TryParse(uri, out guid))
            {
                cacheFile = CurrentApp.RelativeFile(guid.ToString(), (int)size, null, false);
                uniq = size == ImageRequestSize.Mobile ? uri : string.Format("{0}_{1}", uri, (size));
            }
            else
            {
                //Create Uniq key with params
                cacheFile = CurrentApp.RelativeFile(uri, (int)size, null);

                // Only non-Guid URIs are checked here. A null path means no cache file could be
                // derived, so no texture is built.
                if (cacheFile == null)
                {
                    //Empty File path/ No cahce service for this
                    return null;
                }

                // The key is the string hash of the cache path, so equal paths share one key.
                uniq = cacheFile.GetHashCode().ToString();
            }

            var request = new ImageRequest(uniq, cacheFile, uniq + StringTable.Get(119842), "")
            {
                FallBackOutputPath = null
            };

            // The header collection is created when missing so Accept-Type can always be added,
            // and an existing Accept-Type value is left as it is.
            if (request.WebHeaderCollection == null)
            {
                request.WebHeaderCollection = new WebHeaderCollection();
            }
            if (request.WebHeaderCollection != null)
                if (!request.WebHeaderCollection.AllKeys.Contains("Accept-Type"))
                {
                    request.WebHeaderCollection.Add("Accept-Type", "image/webp,image/*;q=0.8");
                }

            // Width and height are sent only for non-empty dimensions, which the overload without
            // a Size never supplies.
            if (!Dimensions.IsEmpty)
            {
                request.Arguments["width"] = Dimensions.Width;
                request.Arguments["height"] = Dimensions.Height;
            }

            // The texture carries the request together with the hashed or Guid key and the uri
            // after any ref suffix has been removed.
            var texture2 = new DWTexture();
            texture2.OutputView = view;
            texture2.ImageID = uniq;
            texture2.ImageUrl = uri;
            texture2.Request = request;
            texture2.Dimensions = Dimensions;
            texture2.Size = size;
            texture2.OriginalCacheMode = cachemode;
            return texture2;
        }

        /// <summary>
        /// True only when the uri parses as a Guid and the template holds an image with that Id
        /// whose CanChangeColor is set; any other uri gives false.
        /// </summary>
        internal bool _HasColorInfluance(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {

                Guid guid = Guid.Empty;

                if (Guid.TryParse(uri, out guid))
                {
                    return _HasColorInfluance(guid);
                }
            }

            return false;
        }

        internal bool _HasColorInfluance(Guid guid)
        {
            ImageUsage img = null;           
            // Each link of the template chain is null-checked, and the assignment inside the
            // condition keeps the matched image for the return.
            if (CurrentApp.MitaDex !=null && CurrentApp.MitaDex.Template != null
                && CurrentApp.MitaDex.Template.PelveDorImages != null && (img = CurrentApp.MitaDex.Template.PelveDorImages.FirstOrDefault( 
                    image => image.Id == guid)) != null)
            {
                return img.CanChangeColor;
            }
            return false;
        }

        /// <summary>
        /// Gets the drawable handle.
        /// </summary>
        /// <returns>The drawable handle.</returns>
        /// <param name="drawable">Drawable.</param>
        internal static string GetDrawableHandle(Drawable drawable, int w = -1, int h = -1)
        {
            return StringExtensions.FormatWith("drawable-{0}!{1}@{2}X{3}", drawable.Handle.ToInt32(), w, h);
        }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        /// <returns>The texture.</returns>
        /// <param name="view"></param>
        /// <param name="drawable">Source</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <param name="cachemode">Cachemode.</param>
        internal static System.Threading.Tasks.Task<Drawable> GetTexture(View view, Drawable drawable, int width, int height, CacheMode cachemode = CacheMode.Lru)
        {

            // An empty drawable gives a null task instead of a completed one, so callers must
            // check for null before awaiting.
            if (drawable.IsEmpty())
            {
                return null;
            }

            // The resize lambda is passed rather than called, so TextureCache decides when it runs
            // for this handle-and-size key.
            return TextureCache.GetAsync(view,
                                 GetDrawableHandle(drawable, width, height),
                () => TextureLoader.Resize(drawable, width, height, false), cachemode);
        }

        /// <summary>
        /// Caches a drawable under a key.
        /// </summary>
        /// <returns>The drawable.</returns>
        /// <param name="drawable">Source</param>
        /// <param name="key">Cache key.</param>
        internal static Drawable GetTexture(Drawable drawable, string key)
        {
            // Records the handle, then stores the drawable persistently under key. The drawable
            // passed in is returned, not the value the cache gives back.
            var i = _cachedTextures.Add(drawable.Handle);
            Drawable resDrawable = TextureCache.Add(key, drawable, CacheMode.Persistent, null);
            return drawable;
        }

        internal static Drawable GetTexture(int resourceId)
        {
            // Resource ID 0 never names a resource, so it returns null at once.
            if (resourceId == 0)
                return null;

            // Resource drawables are cached persistently under the ID as text, so a later call
            // with the same ID can be served from the cache instead of the resources.
            Drawable texture = TextureCache.Get(resourceId.ToString(), CacheMode.Persistent);
            
            if (texture == null)
            {
                texture = global::Android.App.Application.Context.Resources.GetDrawable(resourceId);
                var cached = GetTexture(texture, resourceId.ToString());
            }

            return texture;
        }

        /// <summary>
        /// Determines whether this instance is cached the specified drawable.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is cached the specified drawable; otherwise, <c>false</c>.</returns>
        /// <param name="drawable">Drawable.</param>
        internal static bool IsCached(Drawable drawable)
        {
            // A null drawable counts as not cached.
            if (drawable != null)
                return IsCached(drawable.Handle);
            return false;
        }

        internal static bool IsCached(nint key)
        {
            // A zero handle counts as not cached; any other handle is cached only if the key-based
            // GetTexture recorded it.
            if (key != IntPtr.Zero)
                return _cachedTextures.Contains(key);
            return false;
        }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        /// <returns>The texture.</returns>
        /// <param name="style">Style.</param>
        /// <param name="resourceId">D.</param>
        /// <param name="textureColor">my color.</param>
        internal static Drawable GetTexture(Style style, int resourceId, int textureColor = int.MinValue)
        {
            style = style ?? Style.Default;

            // int.MinValue means no color was given. The style's color under the string-table key
            // is then used if present; otherwise int.MinValue itself goes on to SetColor.
            if (textureColor == int.MinValue)
            {
                if (style.HasColor(StringTable.Get(84345), true))
                {
                    textureColor = style.Colors[StringTable.Get(84345)].ToArgb();
                }
            }

            return AndroidExtensions.SetColor<Drawable>(TextureLoader.Load(resourceId), textureColor, false);
        }

        /// <summary>
        /// Returns a state list texture with the normal color and the highlight color (selected, pressed)
        /// </summary>
        /// <param name="style"></param>
        /// <param name="resourceId"></param>
        /// <param name="highlightColor"></param>
        /// <param name="normalColor"></param>
        /// <returns></returns>
        internal static Pelvedor.DWStateListDrawable GetSelectionTexture(Style style, int resourceId, global::Android.Graphics.Color highlightColor = default(global::Android.Graphics.Color),
            global::Android.Graphics.Color normalColor = default(global::Android.Graphics.Color))
        {

            global::Android.Graphics.Color actualHighlightColor = highlightColor;
            // default(Color) means no color was given. The normal color then comes from the style,
            // or stays white if the style lacks that key.
            global::Android.Graphics.Color actualNormalColor = normalColor == default(global::Android.Graphics.Color) ? global::Android.Graphics.Color.White : normalColor;

            style = style ?? CurrentApp.Palette.Style;

            // The highlight color is taken from the style only when the caller gave none, and it
            // stays default if the style lacks that key.
            if (highlightColor == default(global::Android.Graphics.Color))
            {
                if (style.HasColor(StringTable.Get(84273), true))
                {
                    actualHighlightColor = style.Colors[StringTable.Get(84273)];
                }
            }
            if (normalColor == default(global::Android.Graphics.Color))
            {
                if (style.HasColor(StringTable.Get(84345), true))
                {
                    actualNormalColor = style.Colors[StringTable.Get(84345)];
                }
            }
            //state list
            var list = new Pelvedor.DWStateListDrawable();

            // Selected and pressed use the highlight color when one was found; otherwise they use
            // the normal color at half opacity (alpha 127). The empty state set is added last
            // because a state list uses the first matching entry, and any earlier position would
            // hide selected and pressed.
            if (actualHighlightColor != default(global::Android.Graphics.Color))
            {
                //enable selected state
                list.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StateSelected }, resourceId, actualHighlightColor, default(global::Android.Graphics.Color));
                //add pressed state
                list.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StatePressed }, resourceId, actualHighlightColor, default(global::Android.Graphics.Color));
            }
            else
            {
                list.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StateSelected }, resourceId, actualNormalColor.WithAlpha(0.5f), default(global::Android.Graphics.Color));
                list.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StatePressed }, resourceId, actualNormalColor.WithAlpha(0.5f), default(global::Android.Graphics.Color));
            }
            //deafault
            list.AddColoredResourceState(new int[] { }, resourceId, actualNormalColor, default(global::Android.Graphics.Color));

            return list;
        }

        /// <summary>
        /// Returns the drawable colored with the given color.
        /// Please use the SetColor() extension method instead.
        /// </summary>
        /// <returns>The drawable.</returns>
        /// <param name="drawable">Drawable.</param>
        /// <param name="color">Color.</param>
        [Obsolete("Use SetColor() Extension method")]
        internal static Drawable SetColor(Drawable drawable, int color)
        {

            if (drawable.IsEmpty())
                return null;

            // Drawables that DrawableHelper cannot color are returned unchanged; only the rest are
            // tinted.
            if (!DrawableHelper.CanColor(drawable))
            {
                return drawable;
            }
            
            // The int is turned into a Color before the generic extension applies it.
            return AndroidExtensions.SetColor<Drawable>(drawable, AndroidExtensions.ToColor(color), false);
        }
        /// <summary>
        /// Corner radii of half the width and half the height make the result an ellipse, a circle
        /// for square input, on a transparent ARGB_8888 background. For example, a 200 by 100
        /// bitmap gets radii 100 and 50.
        /// </summary>
        public static Bitmap GetRoundedCornerBitmap(Bitmap bitmap)
        {
            // Initialize a new Bitmap to draw the original bitmap on.
            Bitmap output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
            // Create a canvas whose target is the Bitmap.
            Canvas canvas = new Canvas(output);
            // Create a shader which fills the entire canvas with the bitmap.
            BitmapShader shader = new BitmapShader(bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);

            // Initialize a new Paint to draw with.
            Paint paint = new Paint();
            // Enable anti-aliasing when drawing.
            paint.AntiAlias = true;
            // Set the paint to be a solid rectangle.
            paint.Color = Color.Black;
            // Attach the shader to the paint.
            Shader a = paint.SetShader(shader);
            // Declare a new rectangle that's the same size as our image, all four corners.
            RectF rect = new RectF(0.0f, 0.0f, bitmap.Width, bitmap.Height);

            // Draw a rounded rectangle on the canvas with half the image size as corner radius.
            canvas.DrawRoundRect(rect, bitmap.Width / 2, bitmap.Height / 2, paint);

            // Return the finished output.
            return output;
        }
        #endregion Methods
    }
    #endregion
}

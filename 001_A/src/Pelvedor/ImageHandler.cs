/*
 * Resolves image names into DWImageProxy objects and provides static helpers for Android drawables
 * and bitmaps. GetImage turns android.resource URIs and resource: names straight into drawables.
 * For other names it builds an InternalDataRequest whose URL and cache key come either from a Guid
 * plus size or from AppData's download URL, and hands it to the proxy without loading anything.
 * Resource drawables are tracked in a static set of native handles and kept in the persistent
 * DrawableCache, which IsResource and GetResourceDrawable rely on. The remaining helpers tint
 * icons, build state lists from style colors, copy bitmaps with out-of-memory retries and clip
 * bitmaps to circles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Droid;
using Size = System.Drawing.Size;
using Uri = Android.Net.Uri;

namespace Pelvedor
{
    internal class ImageHandler
    {
        /// <summary>
        /// Extra attempts after the first out-of-memory failure, so a copy is tried up to three
        /// times.
        /// </summary>
        const int OUT_OF_MEMORY_RETRIES = 2;
        const int RETRY_WAIT = 50;

        /// <summary>
        /// Returns a mutable copy with the source's pixel config. It returns null when the bitmap
        /// is disposed, has zero width or height, throws another exception, or still runs out of
        /// memory after the retries.
        /// </summary>
        internal static Bitmap CopyBitmap(Bitmap bitmap, int retries = OUT_OF_MEMORY_RETRIES)
        {
            try
            {
                return bitmap.IsDisposed()
                        || bitmap.Width == 0
                        || bitmap.Height == 0
                        ? null
                        : bitmap.Copy(bitmap.GetConfig(), isMutable: true);
            }
            catch (Java.Lang.OutOfMemoryError)
            {
                // Signals low memory to the drawable cache, then waits RETRY_WAIT milliseconds and
                // recurses with one fewer attempt left.
                DrawableCache.LowMemory();
                if (retries > 0)
                {
                    Thread.Sleep(RETRY_WAIT);
                    return CopyBitmap(bitmap, retries: retries - 1);
                }
                Log.Warning("Not enough memory available for bitmap copy operation");
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            return null;
        }

        public DWImageProxy GetImage(View view, string name, ImageRequestSize size = ImageRequestSize.Mobile, CacheMode cacheMode = CacheMode.Lru)
        {
            return GetImage(view, name, Size.Empty, size, cacheMode);
        }

        /// <summary>
        /// Size.Empty dimensions mean no width or height is sent with the request. Names are tried
        /// in this order: android.resource URIs, resource: names, Guids, then anything AppData maps
        /// to a download URL. The result is null for an empty name, a missing image cache, an
        /// unknown resource or an unmapped name.
        /// </summary>
        public DWImageProxy GetImage(View view, string name, Size dimensions, ImageRequestSize size = ImageRequestSize.Mobile, CacheMode cacheMode = CacheMode.Lru)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            if (Runtime.ApplicationInstance.ImageCache == null)
            {
                Log.Info("Image cache is NULL we won't be able to retrieve the image...");
                return null;
            }

            // The lower-case key is used for the scheme checks and for cache registration, and
            // lowering is skipped when the name already is lower case.
            var itemCacheKey = name.IsLower() ? name : name.ToLower(CultureInfo.InvariantCulture);

            if (itemCacheKey.StartsWith("android.resource://"))
            {
                Drawable drawable;
                // The original-case name is parsed as the URI, while the drawable is registered as
                // a resource under the lower-case key. The proxy wraps the drawable directly and
                // carries no request.
                using (var stream = Application.Context.ContentResolver.OpenInputStream(Uri.Parse(name)))
                    drawable = Drawable.CreateFromStream(stream, name).RegisterAsResource(itemCacheKey);
                return new DWImageProxy(drawable)
                {
                    View = view,
                    ImageUrl = name,
                    ImageID = name,
                    Dimensions = dimensions,
                    Size = size,
                    CacheMode = cacheMode
                };
            }

            if (itemCacheKey.StartsWith("resource:"))
            {
                var packageName = Application.Context.PackageName;
                // The text after the last colon is looked up as a drawable in the app package, so
                // "resource:ic_back" looks up the drawable ic_back.
                var resource = Application.Context.Resources.GetIdentifier(name.Split(':').LastOrDefault(), "drawable", packageName);

                if (resource == 0)
                {
                    // resource not found, returning null - crashing with NILL works better than huge drawable
                    Log.Error("Loading drawable '{0}' for '{1}' not found. Returning null as image", itemCacheKey, packageName);
                    return null;
                }
                return new DWImageProxy(ImageUtils.GetResourceDrawable(resource))
                {
                    View = view,
                    ImageUrl = name,
                    ImageID = name,
                    Dimensions = dimensions,
                    Size = size,
                    CacheMode = cacheMode
                };
            }

            // For pelvedor.com names, a size suffix such as ".thumb" overrides the requested size
            // and is removed from the name before the Guid check below; an unknown suffix falls
            // back to Mobile.
            if (name != null && name.IndexOf("pelvedor.com", StringComparison.OrdinalIgnoreCase) >= 0 && guidAndSize.IsMatch(name))
            {
                var sizeValue = guidAndSize.Match(name).Groups["size"].Value;
                // Enum.TryParse leaves size at its default value on failure, so it is reset to
                // Mobile explicitly.
                if (!Enum.TryParse(sizeValue, true, out size))
                {
                    size = ImageRequestSize.Mobile;
                }
                // Strips the suffix with its dot, for example ".thumb", so the remaining name can
                // parse as a Guid.
                name = name.Replace(string.Format(".{0}", sizeValue), string.Empty);
            }

            string url;
            string cacheKey;

            var imageId = Guid.Empty;
            var valueIsGuid = Guid.TryParse(name, out imageId);
            if (valueIsGuid)
            {
                url = AppData.GetImageUrl(imageId.ToString(), size: (int)size);
                // Mobile images are cached under the bare name, and other sizes append a dot and
                // the size's enum name, which keeps one entry per size.
                cacheKey = size == ImageRequestSize.Mobile ? name : string.Format("{0}.{1}", name, Enum.ToObject(typeof(ImageRequestSize), size));
            }
            else
            {
                url = AppData.GetImageDownloadURL(name, size: (int)size);
                if (url == null)
                {
                    return null;
                }
                // Names that are not Guids are keyed by the hash code of their download URL.
                cacheKey = url.GetHashCode().ToString();
            }

            string outPath = null;

            InternalDataRequest request;
            // The request saves url into a file named after the cache key with a .png extension.
            request = new InternalDataRequest(cacheKey, url, cacheKey + ".png", "")
            {
                FallBackOutputPath = outPath
            };

            if (request.WebHeaderCollection == null)
            {
                request.WebHeaderCollection = new WebHeaderCollection();
            }

            // User-Agent is added only when missing, so a header already set on the request is
            // kept.
            if (request.WebHeaderCollection != null && !request.WebHeaderCollection.AllKeys.Contains("User-Agent"))
                request.WebHeaderCollection.Add("User-Agent", "PelveDor");

            if (dimensions != Size.Empty)
            {
                request.Arguments["width"] = dimensions.Width;
                request.Arguments["height"] = dimensions.Height;
            }

            // No image is loaded here. The proxy carries the request, with ImageID set to the
            // cache key and ImageUrl set to the name after any size suffix was removed.
            var proxy = new DWImageProxy()
            {
                View = view,
                ImageID = cacheKey,
                ImageUrl = name,
                Request = request,
                Dimensions = dimensions,
                Size = size,
                CacheMode = cacheMode
            };


            return proxy;
        }

        internal bool CanColorImage(string imageId)
        {
            var id = Guid.Empty;
            // Only strings that parse as a Guid are looked up, and anything else returns false.
            return (!string.IsNullOrEmpty(imageId) && Guid.TryParse(imageId, out id) && CanColorImage(id));
        }

        internal bool CanColorImage(Guid imageId)
        {
            ImageMetaData metaData = null;

            // Any null along the AppData chain, or no image with a matching Id, gives false.
            // Otherwise the image's CanChangeColor flag decides.
            if (AppData.MitaDex != null
                && AppData.MitaDex.DreamApp != null
                && AppData.MitaDex.DreamApp.PelveDorImages != null
                && (metaData = AppData.MitaDex.DreamApp.PelveDorImages.FirstOrDefault((ImageMetaData icon) => icon.Id == imageId)) != null)
            {
                return metaData.CanChangeColor;
            }
            return false;
        }

        internal static string DrawableKey(Drawable drawable, int width = -1, int height = -1)
        {
            // The template pairs the drawable's native handle with the requested width and height,
            // -1 when none is given, so one drawable resized to different bounds gets separate
            // cache keys.
            return "{0}_{1}x{2}".F((int)drawable.Handle, width, height);
        }

        internal static Task<Drawable> GetResizedDrawableAsync(View view, Drawable drawable, int maxWidth, int maxHeight, CacheMode cacheMode = CacheMode.Lru)
        {
            if (drawable.IsDisposed()) return null;
            // DrawableCache receives the size-specific key, the cache mode and a factory that
            // resizes the drawable.
            return DrawableCache.GetDrawableAsync(view, DrawableKey(drawable, maxWidth, maxHeight),
                () => ImageUtils.ResizeImage(drawable, maxWidth, maxHeight, false), cacheMode);
        }

        /// <summary>
        /// Native handles of drawables registered as resources, checked by IsResource. The set is
        /// static, so it is shared by every caller.
        /// </summary>
        static HashSet<IntPtr> _resourceDrawables = new HashSet<IntPtr>();

        /// <summary>
        /// Captures Raw, small, mobile or thumb as a whole word, in any case, in the group named
        /// size.
        /// </summary>
        static Regex guidAndSize = new Regex(@".(?<size>\b(Raw|small|mobile|thumb)\b)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Records the handle and caches the drawable persistently under key, then returns it so
        /// calls can be chained.
        /// </summary>
        internal static Drawable RegisterResource(Drawable drawable, string key)
        {
            _resourceDrawables.Add(drawable.Handle);
            DrawableCache.CacheDrawable(key, drawable, CacheMode.Persistent);
            return drawable;
        }

        internal static Drawable GetResourceDrawable(int resId)
        {
            if (resId == 0)
                return null;

            // Resource drawables are cached persistently under the id's text, so after the first
            // load repeated calls with one id return the same instance.
            var drawable = DrawableCache.GetCachedDrawable(resId.ToString(), CacheMode.Persistent);
            if (drawable == null)
            {
                drawable = Application.Context.Resources.GetDrawable(resId);
                RegisterResource(drawable, resId.ToString());
            }
            return drawable;
        }

        internal static bool IsResource(Drawable drawable)
        {
            return (drawable != null) && IsResource(drawable.Handle);
        }

        internal static bool IsResource(IntPtr ptr)
        {
            return (ptr != IntPtr.Zero) && _resourceDrawables.Contains(ptr);
        }

        internal static Drawable GetColoredResource(Style style, int drawableInt, int color = Int32.MinValue)
        {
            style = style ?? Style.FallbackStyle;
            // Int32.MinValue marks that no color was given, and it is replaced by the style's
            // ControlTextColor when the style has one, inherited values included.
            if (color == Int32.MinValue && style.HasColor("ControlTextColor", inherit: true)) color = style.Colors["ControlTextColor"].ToArgb();

            return ImageUtils.GetResourceDrawable(drawableInt).SetColor(color);
        }

        internal static DWStateListDrawable GetColoredIcon(Style style, int drawableInt, Color colorPressed = default(Color), Color colorDefault = default(Color))
        {
            var selected = colorPressed;
            var @default = colorDefault;
            // Unset colors arrive as the zero Color. Normal falls back to white, and the style's
            // SelectionTextColor and ControlTextColor then override the unset colors when present.
            var normal = (@default == default(Color)) ? Color.White : colorDefault;
            style = style ?? AppData.CurrentItem.Style;
            if (colorPressed == default(Color) && style.HasColor("SelectionTextColor", inherit: true)) selected = style.Colors["SelectionTextColor"];
            if (colorDefault == default(Color) && style.HasColor("ControlTextColor", inherit: true)) normal = style.Colors["ControlTextColor"];

            var drawable = new DWStateListDrawable();
            // Selected and pressed share one color. Without a selection color both use the normal
            // color at half alpha (127).
            if (selected != default(Color))
            {
                drawable.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StateSelected }, drawableInt, selected);
                drawable.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StatePressed }, drawableInt, selected);
            }
            else
            {
                drawable.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StateSelected }, drawableInt, normal.FromAlpha(0.5f));
                drawable.AddColoredResourceState(new int[] { global::Android.Resource.Attribute.StatePressed }, drawableInt, normal.FromAlpha(0.5f));
            }
            // The empty state set is added last as the catch-all, because a state list uses its
            // first matching entry.
            drawable.AddColoredResourceState(new int[] { }, drawableInt, normal);
            return drawable;
        }

        [Obsolete("Use SetColor() Extension method")]
        internal static Drawable MakeColoredIcon(Drawable image, int color)
        {
            // A disposed image gives null, and an image that cannot be colored is returned
            // unchanged.
            return (!image.IsDisposed()) ? (!image.CanColor() ? image : image.SetColor(color.ToColor())) : null;
        }

        public static Bitmap GetCircleBitmap(Bitmap bitmap)
        {
            // The shader fills a rounded rectangle whose corner radii are half the width and half
            // the height. A square bitmap becomes a circle and other shapes become an ellipse, and
            // pixels outside it stay transparent in the ARGB_8888 output.
            var output = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(output);
            var shader = new BitmapShader(bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
            var paint = new Paint();
            paint.AntiAlias = true;
            paint.Color = Color.Black;
            paint.SetShader(shader);
            var rect = new RectF(0, 0, bitmap.Width, bitmap.Height);
            canvas.DrawRoundRect(rect, (bitmap.Width / 2), (bitmap.Height / 2), paint);
            return output;
        }
    }
}

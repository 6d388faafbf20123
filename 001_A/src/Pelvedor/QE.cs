using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Pelvedor
{
	/// <summary>
	/// <see cref="ImageHandler"/> under the name that copies of the framework give its members: I gets a
	/// resource drawable, tinted in one colour or as a pressed/normal state list, or a drawable resized.
	/// </summary>
	internal static class QE
	{
		internal static Drawable I(int resId)
		{
			return ImageHandler.GetResourceDrawable(resId);
		}

		internal static Drawable I(Style style, int drawableInt, int color = int.MinValue)
		{
			return ImageHandler.GetColoredResource(style, drawableInt, color);
		}

		internal static DWStateListDrawable I(Style style, int drawableInt, Color colorPressed, Color colorDefault = default(Color))
		{
			return ImageHandler.GetColoredIcon(style, drawableInt, colorPressed, colorDefault);
		}

		internal static Task<Drawable> I(View view, Drawable drawable, int maxWidth, int maxHeight, CacheMode cacheMode = CacheMode.Lru)
		{
			return ImageHandler.GetResizedDrawableAsync(view, drawable, maxWidth, maxHeight, cacheMode);
		}
	}
}

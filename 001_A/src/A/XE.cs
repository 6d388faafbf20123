using System;
using System.Drawing;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.Views;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DrawableCache"/> under the name that other copies in this folder (CKK, WUN, ZHN, THN, HLL, HybridBrowserHost)
	/// call it by: G loads the drawable of an image address, awaited (LoadDrawableAsync, as Widgets/DataList/DLMapsControl
	/// loads its marker icons where ZHN calls G).
	/// </summary>
	internal static class XE
	{
		internal static Task<BitmapDrawable> G(View view, string imageUrl, global::Pelvedor.CacheMode cacheMode)
		{
			return DrawableCache.LoadDrawableAsync(view, imageUrl, cacheMode);
		}
	}
}

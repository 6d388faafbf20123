/*
 * A rectangular paint drawable filled with a dithered YQU vertical gradient made from the given
 * colors, which TQU uses for each state.
 */
#region

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Util;
using Android.Widget;
using Pelvedor;
using Pelvedor.Controls;

#endregion

namespace A
{
	internal sealed class ZQU : PaintDrawable
	{
		public ZQU(int[] colors)
		{
			var shaderFactory = new YQU(colors);
			Shape = new RectShape();
			SetShaderFactory(shaderFactory);
			SetDither(true);
		}
	}
}

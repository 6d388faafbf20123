using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Pelvedor.Designer;

namespace Pelvedor
{
	/// <summary>
	/// The look of the previewer's own screens (installed apps, login, loading): colours, font and
	/// background images of the designer theme, the values that DesignerBase loads from
	/// Designer/Assets/Theme.xml under the "DesignerTheme." prefix. Where the designer theme names no
	/// value for a key, the view keeps what its layout gave it.
	/// </summary>
	internal static class DesignerThemeExtensions
	{
		private static Style DesignerStyle
		{
			get { return DesignerBase.GetDesignerStyling(); }
		}

		internal static TView SetTextColor<TView>(this TView self, string key) where TView : TextView
		{
			var style = DesignerStyle;
			if (style.HasColor(key))
				self.NotDestroyed(v => v.SetTextColor(style.Colors[key]));
			return self;
		}

		internal static TView SetDesignerFont<TView>(this TView self, TypefaceStyle typefaceStyle = TypefaceStyle.Normal) where TView : TextView
		{
			return self.SetFont(DesignerStyle, typefaceStyle);
		}

		internal static TView SetBackgroundImage<TView>(this TView self, string key) where TView : View
		{
			var image = DesignerStyle.Images[key];
			if (!string.IsNullOrEmpty(image))
				DrawableCache.LoadDrawable(self, image, d => self.NotDestroyed(v => v.Background = d));
			return self;
		}
	}
}

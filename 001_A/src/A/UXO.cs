/*
 * Two int drawable values, an ImageDrawable, and a parameterless U method.
 */
using Android.Graphics.Drawables;

namespace A
{
	internal interface UXO
	{
		int Drawable {
			get;
		}
		int DrawableDisabled {
			get;
		}
		Drawable ImageDrawable {
			get;
		}
		void U();
	}
}

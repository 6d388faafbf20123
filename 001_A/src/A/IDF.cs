/*
 * Declares two read-only int properties, a Drawable getter and a parameterless void method J.
 */
namespace A
{
	interface IDF
	{
		int Drawable { get; }

		int DrawableDisabled { get; }

		Android.Graphics.Drawables.Drawable ImageDrawable { get; }

		void J();
	}
}

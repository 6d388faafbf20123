// Stand-in for Mono.Android's Android.Graphics.Canvas (minimal, for the view stand-in; the owner's file replaces it).
using System.Collections.Generic;

namespace Android.Graphics
{
	public partial class Canvas : Java.Lang.Object
	{
		readonly List<string> drawn = new List<string>();

		public Canvas()
		{
		}

		public Canvas(Bitmap bitmap)
		{
		}

		public void DrawText(string text, float x, float y, Paint paint)
		{
			drawn.Add(text);
		}
	}
}

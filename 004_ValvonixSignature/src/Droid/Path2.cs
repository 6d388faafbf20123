/*
 * Android Path implementing IPath: it repaints the owning view on request and draws circles
 * clockwise.
 */
using Android.Graphics;
using Android.Views;

namespace Valvonix.Signature.Droid
{
	internal class Path2 : Path, IPath
	{
		private readonly View view;
		public Path2(View view)
		{
			this.view = view;
		}

		public void RefreshView()
		{
			view.Invalidate();
		}

		public new void AddCircle(float x, float y, float p)
		{
			AddCircle(x, y, p, Direction.Cw);
		}
	}
}

// Stand-in for Mono.Android's Android.Views.ISurfaceHolder: the holder of a SurfaceView's surface.
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
	public partial interface ISurfaceHolder : IJavaObject
	{
		void SetFormat(Format format);
	}
}

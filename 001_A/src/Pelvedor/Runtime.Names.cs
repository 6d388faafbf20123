using Android.App;
using Android.Graphics.Drawables;

namespace Pelvedor
{
	/// <summary>
	/// The names that copies of other builds in A/ give the running runtime's members (through A.JM.EN and A.YV.SB):
	/// in those builds the runtime itself kept the current activity and the image cache, which here are kept by
	/// <see cref="ApplicationInstance"/>. The twins say which: IZN against Widgets/LCUnlockControl (Y), LNU and
	/// CalendarService against the screens that set and use the current activity (G).
	/// </summary>
	internal partial class Runtime
	{
		/// <summary>The current activity (JM.EN.Y).</summary>
		internal Activity Y
		{
			get { return ApplicationInstance.CurrentActivity; }
		}

		/// <summary>The current activity (YV.SB.G); a screen that becomes visible sets itself.</summary>
		internal Activity G
		{
			get { return ApplicationInstance.CurrentActivity; }
			set { ApplicationInstance.CurrentActivity = value; }
		}

		/// <summary>The image cache of the running app.</summary>
		internal ImageCache<Drawable> ImageCache
		{
			get { return ApplicationInstance.ImageCache; }
		}
	}
}

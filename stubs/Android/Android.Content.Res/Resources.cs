// Stand-in for Mono.Android's Android.Content.Res.Resources (minimal, for the view stand-in; the owner's file replaces it).
using Android.Util;

namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
		static readonly Resources system = new Resources();

		public static Resources System
		{
			get { return system; }
		}

		public virtual DisplayMetrics DisplayMetrics
		{
			get { return DisplayMetrics.Device; }
		}

		public Android.Graphics.Drawables.Drawable GetDrawable(int id)
		{
			throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string name) : base(name)
			{
			}
		}
	}
}

// Stand-in for Mono.Android's Android.Views.WindowManagerLayoutParams: the attributes of a window.
using Android.Graphics;

namespace Android.Views
{
	public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
		{
			Type = WindowManagerTypes.Application;
			Format = Format.Opaque;
		}

		public WindowManagerLayoutParams(WindowManagerTypes type, WindowManagerFlags flags, Format format) : this()
		{
			Type = type;
			Flags = flags;
			Format = format;
		}

		public WindowManagerLayoutParams(int width, int height, WindowManagerTypes type, WindowManagerFlags flags, Format format) : base(width, height)
		{
			Type = type;
			Flags = flags;
			Format = format;
		}

		public WindowManagerFlags Flags { get; set; }

		public WindowManagerTypes Type { get; set; }

		public Format Format { get; set; }

		public GravityFlags Gravity { get; set; }

		public int X { get; set; }

		public int Y { get; set; }

		public SoftInput SoftInputMode { get; set; }

		public float Alpha { get; set; } = 1f;

		public string Title { get; set; }
	}
}

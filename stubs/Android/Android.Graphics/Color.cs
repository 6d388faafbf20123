// Stand-in for Mono.Android's Android.Graphics.Color (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.Graphics
{
	public partial struct Color
	{
		private readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public int ToArgb()
		{
			return argb;
		}

		public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }

		public static implicit operator int(Color color)
		{
			return color.argb;
		}
	}
}

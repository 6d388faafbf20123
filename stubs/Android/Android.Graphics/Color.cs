// Stand-in for Mono.Android's Android.Graphics.Color: one colour as a packed ARGB int (0xAARRGGBB).
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace Android.Graphics
{
	public partial struct Color : IEquatable<Color>
	{
		private readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255)
		{
		}

		public Color(byte r, byte g, byte b, byte a)
		{
			argb = (a << 24) | (r << 16) | (g << 8) | b;
		}

		public Color(int r, int g, int b) : this(r, g, b, 255)
		{
		}

		public Color(int r, int g, int b, int a)
		{
			argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public byte A { get { return (byte)((argb >> 24) & 0xff); } }
		public byte R { get { return (byte)((argb >> 16) & 0xff); } }
		public byte G { get { return (byte)((argb >> 8) & 0xff); } }
		public byte B { get { return (byte)(argb & 0xff); } }

		public int ToArgb()
		{
			return argb;
		}

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color(red, green, blue, 255);
		}

		public static int GetAlphaComponent(int color)
		{
			return (color >> 24) & 0xff;
		}

		// Android's colour names for ParseColor.
		private static readonly Dictionary<string, int> names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
		{
			{ "black", unchecked((int)0xFF000000) }, { "darkgray", unchecked((int)0xFF444444) },
			{ "gray", unchecked((int)0xFF888888) }, { "lightgray", unchecked((int)0xFFCCCCCC) },
			{ "white", unchecked((int)0xFFFFFFFF) }, { "red", unchecked((int)0xFFFF0000) },
			{ "green", unchecked((int)0xFF00FF00) }, { "blue", unchecked((int)0xFF0000FF) },
			{ "yellow", unchecked((int)0xFFFFFF00) }, { "cyan", unchecked((int)0xFF00FFFF) },
			{ "magenta", unchecked((int)0xFFFF00FF) }, { "aqua", unchecked((int)0xFF00FFFF) },
			{ "fuchsia", unchecked((int)0xFFFF00FF) }, { "darkgrey", unchecked((int)0xFF444444) },
			{ "grey", unchecked((int)0xFF888888) }, { "lightgrey", unchecked((int)0xFFCCCCCC) },
			{ "lime", unchecked((int)0xFF00FF00) }, { "maroon", unchecked((int)0xFF800000) },
			{ "navy", unchecked((int)0xFF000080) }, { "olive", unchecked((int)0xFF808000) },
			{ "purple", unchecked((int)0xFF800080) }, { "silver", unchecked((int)0xFFC0C0C0) },
			{ "teal", unchecked((int)0xFF008080) },
		};

		/// <summary>"#RRGGBB", "#AARRGGBB" or one of Android's colour names; anything else throws.</summary>
		public static Color ParseColor(string colorString)
		{
			if (colorString == null)
				throw new ArgumentNullException(nameof(colorString));
			if (colorString.StartsWith("#"))
			{
				string hex = colorString.Substring(1);
				long value;
				if ((hex.Length == 6 || hex.Length == 8) &&
					long.TryParse(hex, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value))
				{
					if (hex.Length == 6)
						value |= 0xFF000000;
					return new Color(unchecked((int)value));
				}
			}
			else
			{
				int named;
				if (names.TryGetValue(colorString, out named))
					return new Color(named);
			}
			throw new ArgumentException("Unknown color: " + colorString);
		}

		/// <summary>hsv: hue 0..360, saturation 0..1, value 0..1.</summary>
		public static Color HSVToColor(float[] hsv)
		{
			return HSVToColor(255, hsv);
		}

		public static Color HSVToColor(int alpha, float[] hsv)
		{
			if (hsv == null || hsv.Length < 3)
				throw new ArgumentException("3 components required for hsv");
			float h = Math.Max(0, Math.Min(hsv[0], 359.999f));
			float s = Math.Max(0, Math.Min(hsv[1], 1)) * 100;
			float v = Math.Max(0, Math.Min(hsv[2], 1)) * 100;
			SKColor c = SKColor.FromHsv(h, s, v, (byte)Math.Max(0, Math.Min(alpha, 255)));
			return new Color(c.Red, c.Green, c.Blue, c.Alpha);
		}

		public static void ColorToHSV(Color color, float[] hsv)
		{
			if (hsv == null || hsv.Length < 3)
				throw new ArgumentException("3 components required for hsv");
			float h, s, v;
			new SKColor(color.R, color.G, color.B, color.A).ToHsv(out h, out s, out v);
			hsv[0] = h;
			hsv[1] = s / 100;
			hsv[2] = v / 100;
		}

		// The named colours of System.Drawing, as Xamarin's Color gives them.
		public static Color Transparent { get { return new Color(0x00FFFFFF); } }
		public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
		public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }
		public static Color Red { get { return new Color(unchecked((int)0xFFFF0000)); } }
		public static Color Gray { get { return new Color(unchecked((int)0xFF808080)); } }
		public static Color DarkGray { get { return new Color(unchecked((int)0xFFA9A9A9)); } }
		public static Color LightGray { get { return new Color(unchecked((int)0xFFD3D3D3)); } }
		public static Color LightCoral { get { return new Color(unchecked((int)0xFFF08080)); } }

		internal SKColor ToSKColor()
		{
			return new SKColor(unchecked((uint)argb));
		}

		internal static Color FromSKColor(SKColor c)
		{
			return new Color(c.Red, c.Green, c.Blue, c.Alpha);
		}

		public static implicit operator int(Color color)
		{
			return color.argb;
		}

		public static bool operator ==(Color left, Color right)
		{
			return left.argb == right.argb;
		}

		public static bool operator !=(Color left, Color right)
		{
			return left.argb != right.argb;
		}

		public bool Equals(Color other)
		{
			return argb == other.argb;
		}

		public override bool Equals(object obj)
		{
			return obj is Color && Equals((Color)obj);
		}

		public override int GetHashCode()
		{
			return argb;
		}

		public override string ToString()
		{
			return string.Format("Color [A={0}, R={1}, G={2}, B={3}]", A, R, G, B);
		}
	}
}

// Stand-in for Mono.Android's Android.Graphics.Typeface: a font family and style, drawn through SkiaSharp with the
// DejaVu fonts of Debian's fonts-dejavu-core (sans-serif, serif and monospace, each plain and bold; italic is
// slanted as Android does for fonts that have no italic face).
using System;
using System.Collections.Concurrent;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Typeface : Java.Lang.Object
	{
		private const string FontDir = "/usr/share/fonts/truetype/dejavu/";
		private static readonly ConcurrentDictionary<string, SKTypeface> files = new ConcurrentDictionary<string, SKTypeface>();

		private readonly string family;
		private readonly SKTypeface fileFace;

		private Typeface(string family, TypefaceStyle style, SKTypeface fileFace)
		{
			this.family = family;
			this.fileFace = fileFace;
			Style = style;
		}

		public TypefaceStyle Style { get; private set; }
		public bool IsBold { get { return (Style & TypefaceStyle.Bold) != 0; } }
		public bool IsItalic { get { return (Style & TypefaceStyle.Italic) != 0; } }

		public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal, null);
		public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold, null);

		public static Typeface Create(string familyName, TypefaceStyle style)
		{
			return new Typeface(familyName ?? "sans-serif", style, null);
		}

		public static Typeface Create(Typeface family, TypefaceStyle style)
		{
			family = family ?? Default;
			return new Typeface(family.family, style, family.fileFace);
		}

		/// <summary>A font file that the app ships among its assets; throws when it is missing or no font.</summary>
		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
		{
			SKTypeface face;
			using (Stream stream = mgr.Open(path))
				face = SKTypeface.FromStream(stream);
			if (face == null)
				throw new ArgumentException("Font asset not found " + path);
			return new Typeface(path, TypefaceStyle.Normal, face);
		}

		/// <summary>The SkiaSharp face for this family and style; the bold face where the family has one.</summary>
		internal SKTypeface NativeFace
		{
			get
			{
				if (fileFace != null)
					return fileFace;
				string f = family.ToLowerInvariant();
				string name = f.Contains("mono") ? "DejaVuSansMono" : (f.Contains("serif") && !f.Contains("sans")) ? "DejaVuSerif" : "DejaVuSans";
				if (IsBold)
					name += "-Bold";
				return files.GetOrAdd(name, n =>
				{
					string path = FontDir + n + ".ttf";
					return (File.Exists(path) ? SKTypeface.FromFile(path) : null) ?? SKTypeface.Default;
				});
			}
		}

		/// <summary>A file face has only its own style, so bold is made by emboldening it.</summary>
		internal bool FakeBold { get { return IsBold && fileFace != null; } }
	}
}

// Stand-in for Mono.Android's Android.Text.TextUtils: small text helpers and where text is cut short.
using System.Text;

namespace Android.Text
{
	public partial class TextUtils : Java.Lang.Object
	{
		TextUtils()
		{
		}

		public static bool IsEmpty(string str)
		{
			return string.IsNullOrEmpty(str);
		}

		// Escapes <, >, &, ' and " as the device does, and nothing else.
		public static string HtmlEncode(string s)
		{
			StringBuilder encoded = new StringBuilder(s.Length);
			foreach (char c in s)
			{
				switch (c)
				{
					case '<': encoded.Append("&lt;"); break;
					case '>': encoded.Append("&gt;"); break;
					case '&': encoded.Append("&amp;"); break;
					case '\'': encoded.Append("&#39;"); break;
					case '"': encoded.Append("&quot;"); break;
					default: encoded.Append(c); break;
				}
			}
			return encoded.ToString();
		}

		// Where text that does not fit is cut: at the start, in the middle, at the end, or scrolled (marquee).
		public sealed class TruncateAt : Java.Lang.Object
		{
			public static readonly TruncateAt Start = new TruncateAt("START");
			public static readonly TruncateAt Middle = new TruncateAt("MIDDLE");
			public static readonly TruncateAt End = new TruncateAt("END");

			readonly string name;

			TruncateAt(string name)
			{
				this.name = name;
			}

			public override string ToString()
			{
				return name;
			}
		}
	}
}

/*
 * Holds the parsed parts of the active theme: its name and style plus one list of raw key and
 * value pairs per category, each created empty by the constructor. It also serves as an equality
 * comparer on pair keys alone, which FOE uses with Distinct so that, for each key compared
 * case-insensitively under the invariant culture, only the first pair in a list counts. Values
 * play no part in the comparison.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal sealed class GOE : IEqualityComparer<KeyValuePair<string, string>>
	{
		private string themeName;

		private string themeStyle;

		private List<KeyValuePair<string, string>> colors;

		private List<KeyValuePair<string, string>> images;

		private List<KeyValuePair<string, List<KeyValuePair<string, string>>>> gradients;

		private List<KeyValuePair<string, string>> fonts;

		private List<KeyValuePair<string, string>> padding;

		private List<KeyValuePair<string, string>> alignment;

		public string ThemeName
		{
			get
			{
				return this.themeName;
			}
			set
			{
				this.themeName = value;
			}
		}

		public string ThemeStyle
		{
			get
			{
				return this.themeStyle;
			}
			set
			{
				this.themeStyle = value;
			}
		}

		public List<KeyValuePair<string, string>> Colors
		{
			get
			{
				return this.colors;
			}
			set
			{
				this.colors = value;
			}
		}

		public List<KeyValuePair<string, string>> Images
		{
			get
			{
				return this.images;
			}
			set
			{
				this.images = value;
			}
		}

		public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Gradients
		{
			get
			{
				return this.gradients;
			}
			set
			{
				this.gradients = value;
			}
		}

		public List<KeyValuePair<string, string>> Fonts
		{
			get
			{
				return this.fonts;
			}
			set
			{
				this.fonts = value;
			}
		}

		public List<KeyValuePair<string, string>> Padding
		{
			get
			{
				return this.padding;
			}
			set
			{
				this.padding = value;
			}
		}

		public List<KeyValuePair<string, string>> Alignment
		{
			get
			{
				return this.alignment;
			}
			set
			{
				this.alignment = value;
			}
		}

		public GOE()
		{
			this.Colors = new List<KeyValuePair<string, string>>();
			this.Images = new List<KeyValuePair<string, string>>();
			this.Fonts = new List<KeyValuePair<string, string>>();
			this.Padding = new List<KeyValuePair<string, string>>();
			this.Alignment = new List<KeyValuePair<string, string>>();
			this.Gradients = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
		}

		/// <summary>
		/// Keys "Accent" and "ACCENT" compare equal whatever their values. GetHashCode uses the
		/// same comparer so that equal keys hash alike, as Distinct requires.
		/// </summary>
		public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
		{
			return string.Equals(x.Key, y.Key, StringComparison.InvariantCultureIgnoreCase);
		}

		public int GetHashCode(KeyValuePair<string, string> obj)
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Key);
		}
	}
}

using System;
using System.Collections.Generic;

namespace Pelvedor.Framework
{
    /// <summary>
    /// Theme definition.
    /// </summary>
    internal sealed class ThemeDefinition : IEqualityComparer<KeyValuePair<string, string>>
    {
        /// <summary>
        /// The name of the theme.
        /// </summary>
        private string _themeName;

        /// <summary>
        /// The style of the theme.
        /// </summary>
        private string _themeStyle;

        private List<KeyValuePair<string, string>> _colors;

        private List<KeyValuePair<string, string>> _images;

        private List<KeyValuePair<string, string>> _fonts;

        private List<KeyValuePair<string, string>> _padding;

        private List<KeyValuePair<string, string>> _alignment;

        private List<KeyValuePair<string, List<KeyValuePair<string, string>>>> _gradients;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeDefinition"/> class.
        /// </summary>
        public ThemeDefinition()
        {
            // Every list starts empty, never null, though the setters accept null.
            Colors = new List<KeyValuePair<string, string>>();
            Images = new List<KeyValuePair<string, string>>();
            Fonts = new List<KeyValuePair<string, string>>();
            Padding = new List<KeyValuePair<string, string>>();
            Alignment = new List<KeyValuePair<string, string>>();
            Gradients = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
        }

        /// <summary>
        /// Determines whether the keys of the specified pairs are equal, ignoring case.
        /// </summary>
        /// <returns><c>true</c>, if the keys are equal, <c>false</c> otherwise.</returns>
        /// <param name="x">The first pair.</param>
        /// <param name="y">The second pair.</param>
        public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
        {
            // Values are ignored: ("Accent","#fff") and ("accent","#000") count as equal, so a
            // distinct pass keeps only the first.
            return string.Equals(x.Key, y.Key, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        /// <param name="obj">Object.</param>
        public int GetHashCode(KeyValuePair<string, string> obj)
        {
            // Must match Equals, so keys differing only in case hash alike.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Key);
        }

        /// <summary>
        /// Gets or sets the name of the theme.
        /// </summary>
        /// <value>The name of the theme.</value>
        public string ThemeName
        {
            get { return _themeName; }
            set { _themeName = value; }
        }

        /// <summary>
        /// Gets or sets the theme style.
        /// </summary>
        /// <value>The theme style.</value>
        public string ThemeStyle
        {
            get { return _themeStyle; }
            set { _themeStyle = value; }
        }

        /// <summary>
        /// Gets or sets the colors.
        /// </summary>
        /// <value>The colors.</value>
        public List<KeyValuePair<string, string>> Colors
        {
            get { return _colors; }
            set { _colors = value; }
        }

        /// <summary>
        /// Gets or sets the images.
        /// </summary>
        /// <value>The images.</value>
        public List<KeyValuePair<string, string>> Images
        {
            get { return _images; }
            set { _images = value; }
        }

        /// <summary>
        /// Gets or sets the gradients.
        /// </summary>
        /// <value>The gradients.</value>
        public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Gradients
        {
            get { return _gradients; }
            set { _gradients = value; }
        }

        /// <summary>
        /// Gets or sets the fonts.
        /// </summary>
        /// <value>The fonts.</value>
        public List<KeyValuePair<string, string>> Fonts
        {
            get { return _fonts; }
            set { _fonts = value; }
        }

        /// <summary>
        /// Gets or sets the padding.
        /// </summary>
        /// <value>The padding.</value>
        public List<KeyValuePair<string, string>> Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        /// <summary>
        /// Gets or sets the alignment.
        /// </summary>
        /// <value>The alignment.</value>
        public List<KeyValuePair<string, string>> Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }
    }
}

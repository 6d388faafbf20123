/*
 * Holds a theme's named settings as lists of key/value string pairs, grouped by kind (colors,
 * images, fonts, padding, alignment), plus gradients whose values are themselves lists of pairs.
 * The class also acts as an equality comparer for such pairs, so it can be passed to Distinct or a
 * dictionary. The comparer looks only at keys and ignores case under the invariant culture, so
 * entries for "Red" and "red" count as one whatever their values.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal sealed class DCI : IEqualityComparer<KeyValuePair<string, string>>
    {
        public DCI() 
        {
            // Every list starts empty so callers can add entries without null checks, but each
            // setter accepts any replacement, including null.
            this.Colors = new List<KeyValuePair<string, string>>();
            this.Images = new List<KeyValuePair<string, string>>();
            this.Fonts = new List<KeyValuePair<string, string>>();
            this.Padding = new List<KeyValuePair<string, string>>();
            this.Alignment = new List<KeyValuePair<string, string>>();
            this.Gradients = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
        }

        /// <summary>
        /// Values are ignored, so ("Primary", "#000") and ("primary", "#fff") compare equal.
        /// </summary>
        public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
            => string.Equals(x.Key, y.Key, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Hashes the key with the same case-insensitive comparer, so pairs that compare equal also
        /// hash alike, as IEqualityComparer requires.
        /// </summary>
        public int GetHashCode(KeyValuePair<string, string> obj)
            => StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Key);

        private string themeName;

        public string ThemeName
        {
            get { return this.themeName; }
            set { this.themeName = value; }
        }

        private string themeStyle;

        public string ThemeStyle
        {
            get { return this.themeStyle; }
            set { this.themeStyle = value; }
        }
        private List<KeyValuePair<string, string>> colors;

        public List<KeyValuePair<string, string>> Colors
        {
            get { return this.colors; }
            set { this.colors = value; }
        }
        private List<KeyValuePair<string, string>> images;

        public List<KeyValuePair<string, string>> Images
        {
            get { return this.images; }
            set { this.images = value; }
        }

        /// <summary>
        /// Each entry pairs a gradient name with its own list of key/value pairs.
        /// </summary>
        private List<KeyValuePair<string, List<KeyValuePair<string, string>>>> gradients;

        public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Gradients
        {
            get { return this.gradients; }
            set { this.gradients = value; }
        }
        private List<KeyValuePair<string, string>> fonts;

        public List<KeyValuePair<string, string>> Fonts
        {
            get { return this.fonts; }
            set { this.fonts = value; }
        }

        private List<KeyValuePair<string, string>> padding;

        public List<KeyValuePair<string, string>> Padding
        {
            get { return this.padding; }
            set { this.padding = value; }
        }
        private List<KeyValuePair<string, string>> alignment;

        public List<KeyValuePair<string, string>> Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; }
        }
    }
}

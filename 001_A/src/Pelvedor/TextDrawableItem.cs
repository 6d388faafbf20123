/*
 * Holds a text string and an Android drawable together, both set by the constructor and
 * replaceable later through plain properties.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
    internal sealed class TextDrawableItem
    {
        private string text;

        private global::Android.Graphics.Drawables.Drawable drawable;

        /// <summary>
        /// Assigns through the property setters without checks, so a null text or drawable is
        /// stored as given.
        /// </summary>
        public TextDrawableItem(string text, global::Android.Graphics.Drawables.Drawable drawable)
        {
            Text = text;
            Drawable = drawable;
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        public global::Android.Graphics.Drawables.Drawable Drawable
        {
            get
            {
                return drawable;
            }
            // Replaces only the reference held here and leaves the previous drawable untouched.
            set
            {
                drawable = value;
            }
        }

    }

}

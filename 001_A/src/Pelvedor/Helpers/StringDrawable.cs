/*
 * Holds a text and a drawable together as one mutable pair. The constructor only assigns both,
 * without null checks.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Helpers
{
    class StringDrawable
    {
        public string Text { get; set; }
        public Drawable Drawable { get; set; }

        public StringDrawable(string text, Drawable drawable)
        {
            this.Text = text;
            this.Drawable = drawable;
        }
    }
}

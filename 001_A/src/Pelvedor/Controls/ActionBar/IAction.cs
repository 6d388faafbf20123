/*
 * An action-bar action with two int drawable values, one of them for the disabled state, plus a
 * Drawable object and PerformAction.
 */
namespace Pelvedor.Controls.ActionBar
{
    internal interface IAction
    {
        int Drawable { get; }

        int DrawableDisabled { get; }

        global::Android.Graphics.Drawables.Drawable ImageDrawable { get; }

        void PerformAction();
    }
}

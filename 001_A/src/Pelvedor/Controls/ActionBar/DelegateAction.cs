namespace Pelvedor.Controls.ActionBar
{
    /// <summary>
    /// An action bar action that runs a delegate, shown with the app's drawable resource (and a
    /// second one while it is disabled; the same one when none is given).
    /// </summary>
    internal class DelegateAction : IAction
    {
        private readonly System.Action action;

        internal DelegateAction(System.Action action, int drawable, int drawableDisabled = -1)
        {
            this.action = action;
            Drawable = drawable;
            DrawableDisabled = drawableDisabled == -1 ? drawable : drawableDisabled;
        }

        public int Drawable { get; private set; }

        public int DrawableDisabled { get; private set; }

        public global::Android.Graphics.Drawables.Drawable ImageDrawable
        {
            get { return ImageHandler.GetResourceDrawable(Drawable); }
        }

        public void PerformAction()
        {
            if (action != null)
                action();
        }
    }
}

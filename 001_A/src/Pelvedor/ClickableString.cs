using System;

namespace Pelvedor
{
    /// <summary>
    /// A link span that hands its address to the screen that made it instead of opening the system
    /// browser: the video detail screens put one in place of each URLSpan of a description
    /// (<see cref="HelperClick.ReplaceSpans"/>) and open the address in the app's web view.
    /// </summary>
    internal sealed class ClickableString : global::Android.Text.Style.ClickableSpan
    {
        readonly string url;
        readonly Action<string> onClick;

        public ClickableString(string url, Action<string> onClick)
        {
            this.url = url;
            this.onClick = onClick;
        }

        public override void OnClick(global::Android.Views.View widget)
        {
            if (onClick != null)
                onClick(url);
        }
    }
}

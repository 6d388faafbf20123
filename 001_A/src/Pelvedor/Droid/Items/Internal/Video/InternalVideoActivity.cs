/*
 * Video item activity, tagged with a PW attribute, that keeps its base behaviour but requests 120
 * by 120 images for each holder it creates.
 */
using System.Drawing;

namespace Pelvedor.Droid.Items.Internal.Video
{
    [PW("InternalVideo", 2, "rss")]
    internal sealed class InternalVideoActivity : IKE
    {
        public InternalVideoActivity() : base(2130903178)
        {

        }

        public InternalVideoActivity(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership) { }

        protected override void OnCreateManager(VideoHolder<REW> holder)
        {
            base.OnCreateManager(holder);

            // Set after the base call, so this size replaces any set earlier, such as
            // VideoHolder's 250 by 150.
            holder.Image.RequestedDimensions = new Size(120, 120);
        }
    }
}

/*
 * Generic activity over BIU. Its parameterless constructor records TFragment as aj_, and EVI
 * exposes base.EVI typed as TFragment, returning null when the stored fragment is another type.
 * The activity handles keyboard, screen-size and orientation changes itself.
 */
namespace A
{
    [Android.App.ActivityAttribute(WindowSoftInputMode=Android.Views.SoftInput.AdjustResize,ConfigurationChanges=(Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation))]
    internal sealed class RIU<TFragment> : BIU
        where TFragment : Android.Support.V4.App.Fragment
    {
        public RIU(nint handle,
                   Android.Runtime.JniHandleOwnership transfer) :
                base(handle, transfer)
        {
            return;
        }

        public RIU()
        {
            aj_ = typeof(TFragment);
            return;
        }

        internal TFragment EVI
        {
            get
            {
                return base.EVI as TFragment;
            }
            set
            {
                base.EVI = value;
                return;
            }
        }
    }
}

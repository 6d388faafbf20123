/*
 * Builds a playback item from its ApplicationItem in OnCreate and works with an OAJ player
 * resolved from the service locator. SynchronizeUI loads that item into the player only while
 * isStateChanged is false; PlayerStatusChanged, subscribed through SetupPlayer, sets the flag. DUT
 * detaches that handler before calling base.DUT.
 */
using System;
using Android.OS;
using Android.Views;

namespace A
{
    [FLJ("Radio", 0)]
    internal sealed class UFJ : ARJ, WN
    {
        #region Private Storage
        private EST playbackItem;
        /// <summary>
        /// Set by the player's status event and cleared at the end of each SynchronizeUI, so one
        /// event skips exactly one reload.
        /// </summary>
        private bool isStateChanged;
        #endregion

        #region Constructor / Destructor Region
        public UFJ()
            : base() { }

        public UFJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer) { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            playbackItem = ACU.G(ApplicationItem);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (ApplicationItem != null)
            {
                // Copies one setting into another key before base view creation, so the base sees
                // the copied value.
                ApplicationItem[BWU.J(84015)] = ApplicationItem[BWU.J(204384)];
            }

            base.OnViewCreated(view, savedInstanceState);
        }
        #endregion

        #region Overridden Member Functions
        public override void DUT()
        {
            OAJ player = Pelvedor.IoC.ServiceLocator.Default.Resolve<OAJ>();
            if (player != null)
            {
                player.C -= PlayerStatusChanged;
                if (!player.SU && !player.LU)
                {
                    player.CC();
                }
            }

            base.DUT();
        }
        #endregion

        #region Private Member Functions

        private void PlayerStatusChanged(object sender, EventArgs e)
        {
            this.isStateChanged = true;
        }

        private void SynchronizeUI()
        {
            // Without a playback item nothing happens and the flag is not reset.
            if (playbackItem == null)
                return;

            OAJ audioPlayer = Pelvedor.IoC.ServiceLocator.Default.Resolve<OAJ>();
            if (audioPlayer != null)
            {
                if (this.isStateChanged == false)
                {
                    // Large on Lollipop or newer, Small below.
                    audioPlayer.JU(playbackItem, Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop ? GGU.Large : GGU.Small);
                }

                if (!audioPlayer.JC)
                {
                    audioPlayer.UC();
                }
            }
            this.isStateChanged = false;
        }

        private void SetupPlayer(OAJ obj)
        {
            obj.C += new EventHandler(this.PlayerStatusChanged);
        }
        #endregion
    }
}

/*
 * A radio screen that plays one track (FEL), resolved from the application item in OnCreate.
 * OnPlay hands that track to the audio player resolved as BMN only if currentTrackChanged is
 * false. The flag is set by the StateChanged handler and cleared after every play attempt. UVL
 * unsubscribes that handler and calls FK when neither YN nor SN is true.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using A;
using Android;

namespace A
{
    [CN("Radio", 0)]
    sealed class RssRadioPlayer : REN, ACN
    {
        public RssRadioPlayer()
        {

        }

        public RssRadioPlayer(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
            
        }

        /// <summary>
        /// Stays null when JVL.Q returns nothing, and OnPlay then does nothing.
        /// </summary>
        private FEL _mediaRssSong;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _mediaRssSong = JVL.Q(ApplicationItem);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            if (this.ApplicationItem != null)
            {
                // The copy is made before the base call, so the value is already in place while
                // base view setup runs.
                this.ApplicationItem[OJK.N(15973)] = this.ApplicationItem[OJK.N(67966)];
            }

            base.OnViewCreated(view, savedInstanceState);
        }

        public override void UVL()
        {
            var audioPlayer = A.Pelvedor.IoC.ServiceLocator.Default.Resolve<BMN>();
            if (audioPlayer != null)
            {
                // Unsubscribing here ensures a player that outlives this screen no longer raises
                // the handler.
                audioPlayer.X -= AudioPlayer_StateChanged;
                if (!audioPlayer.YN)
                {
                    if (!audioPlayer.SN)
                    {
                        audioPlayer.FK();
                    }
                }
            }

            base.UVL();
        }

        private bool currentTrackChanged;

        private void AudioPlayer_StateChanged(object sender, EventArgs e)
        {
            currentTrackChanged = true;
        }

        private void OnPlay()
        {
            if (_mediaRssSong == null)
            {
                return;
            }

            var audioPlayer = A.Pelvedor.IoC.ServiceLocator.Default.Resolve<BMN>();
            if (audioPlayer != null)
            {
                if (!currentTrackChanged)
                {
                    // From Lollipop on, the track is started with DMN.Background; earlier versions
                    // use DMN.Foreground.
                    audioPlayer.RN(_mediaRssSong, Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop ? DMN.Background : DMN.Foreground);
                }
                
                if (!audioPlayer.NK)
                {
                    audioPlayer.KK();
                }
            }

            // Cleared after every attempt, so the track is handed over again unless another state
            // change arrives first.
            currentTrackChanged = false;
        }

        private void Audio_StateChanged(BMN audio)
        {
            audio.X += AudioPlayer_StateChanged;
        }
    }
}

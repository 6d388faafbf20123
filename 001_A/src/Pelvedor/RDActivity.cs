/*
 * Plays a radio stream while the page is visible, reusing the Information page to show the
 * "Beschrijving" setting as its text. OnCreate builds the stream track once. Each OnShow
 * subscribes to audio errors and starts playback, and OnHide unsubscribes and hides the player
 * when nothing is playing or loading. An error raised while the page is shown makes the next
 * StartRadio skip Play once and only show the player, after which the flag is cleared.
 */
namespace Pelvedor
{
    using System;
    using global::Android.OS;
    using Pelvedor.Core.Interfaces;
    using Pelvedor.Services;
    using Pelvedor.IoC;
    using Pelvedor.Widgets.Informatie;

    /// <summary>
    /// RD activity.
    /// </summary>
    [global::Pelvedor.Widget("Radio", 0)]
    internal class RDActivity : Information, ICustomTopImage
    {
        #region Private Fields

        /// <summary>
        /// the linked AudioTrack
        /// </summary>
        private DWTrack _track;

        /// <summary>
        /// Whether an unmanaged error has been encountered
        /// </summary>
        private bool _playbackError;

        #endregion Private Fields

        public RDActivity()
            : base()
        {
        }

        public RDActivity(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If this is null, StartRadio returns without touching the audio service.
            this._track = RDHelper.CreateStreamAudioTrack(this.ApplicationItem);
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            if (this.ApplicationItem != null)
            {
                // Copied before the base call, so the value is already in "text" when the base
                // view setup runs.
                this.ApplicationItem["text"] = this.ApplicationItem["Beschrijving"];
            }

            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnShow()
        {
            base.OnShow();

            // The handler is attached only when a service resolves, and OnHide detaches it,
            // keeping one subscription per show/hide pair.
            IoC.ServiceLocator.Default.Resolve<IAudioService>().NotNull((a) =>
            {
                a.Error += this.AudioService_Error;
            });

            this.StartRadio();
        }

        public override void OnHide()
        {
            var audioService = IoC.ServiceLocator.Default.Resolve<IAudioService>();
            if (audioService != null)
            {
                audioService.Error -= this.AudioService_Error;

                // Er wordt nu geen radio afgespeeld
                if (!audioService.IsPlaying && !audioService.IsLoading)
                {
                    audioService.HideMusicPlayer();
                }
            }

            base.OnHide();
        }

        private void AudioService_Error(object sender, EventArgs e)
        {
            this._playbackError = true;
        }

        private void StartRadio()
        {
            if (this._track == null)
            {
                return;
            }

            var audioService = IoC.ServiceLocator.Default.Resolve<IAudioService>();
            if (audioService != null)
            {
                // Als er geen error bekend is opnieuw proberen
                if (!this._playbackError)
                {
                    // This version has one streaming source (AudioSource.Streaming) for every Android
                    // version, where an older one had Stream and StreamNotLollipop.
                    audioService.Play(this._track, AudioSource.Streaming);
                }

                // The player is shown even when playback was skipped because of an earlier error.
                if (!audioService.IsMusicPlayerDisplayed)
                {
                    audioService.ShowMusicPlayer();
                }
            }

            // The flag is reset after each attempt, so a single error skips only one start.
            this._playbackError = false;
        }
    }
}

/*
 * Plays a track's stream URL through StreamingPlayer and maps the player's events onto the shared
 * audio state. When native playback cannot be used, it falls back to an external app through a
 * view intent. Initialize must run first, because every playback call dereferences the player it
 * creates, and Release tears that player down again. Start wires the player's events, hands it the
 * URL and sets Loading. The background OnPlay event then moves the state to Playing, OnComplete
 * advances to the next track, and OnError stops playback and either skips ahead in a playlist or
 * forwards the URL to another app.
 */
#region

using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using Pelvedor.Controls.AudioPlayback.AudioSources;
using Pelvedor.IoC;
using Pelvedor.Services;
using Java.Lang;
using Uri = Android.Net.Uri;

#endregion

namespace Pelvedor.Controls.AudioPlayback
{
    [IoC.ServiceRegistration(typeof(IAudioSource), RegistrationType.Singleton, AudioSource.Streaming)]
    class StreamingAudioSource : BaseAudioSource
    {
        private string _url;
        private string _forwardedUrl;
        private StreamingPlayer _streamingPlayer;

        private bool _wired;

        /// <summary>
        /// The player's position comes from the extractor's sample time in microseconds, so it is
        /// divided down to milliseconds, and anything not yet positive reports 0; for example,
        /// 2,500,000 becomes 2500.
        /// </summary>
        public override int CurrentPosition
        {
            get
            {
                if (_streamingPlayer.CurrentPosition <= 0)
                    return 0;
                return (int)(_streamingPlayer.CurrentPosition / 1000);
            }
        }

        public override float Volume { get; set; }

        /// <summary>
        /// Tells callers that volume cannot be changed; the Volume property above is a plain stored
        /// value that is never passed to the player.
        /// </summary>
        public override bool SupportsVolume
        {
            get { return false; }
        }

        public StreamingAudioSource()
        {
        }

        public override void Play()
        {
            if (State != AudioState.Playing)
                Start();
        }

        /// <summary>
        /// A different track restarts playback even while something is playing; the same track that
        /// is already playing is ignored.
        /// </summary>
        public override void Play(DWTrack track)
        {
            if (State != AudioState.Playing || ActiveTrack != track)
                Start(track);
        }

        /// <summary>
        /// The state becomes Paused even when the player was not playing, for example while it is
        /// still loading.
        /// </summary>
        public override void Pause()
        {
            if (_streamingPlayer.IsPlaying)
            {
                _streamingPlayer.Pause();
            }

            State = AudioState.Paused;
        }

        public override void Stop()
        {
            StopPlayer();
        }

        /// <summary>
        /// The cast selects the player's Seek(long) overload, which moves the extractor directly,
        /// rather than Seek(int), which would treat the value as a percentage of the duration.
        /// </summary>
        public override void Seek(int position)
        {
            _streamingPlayer.Seek((long)position);
        }

        private void PlaybackCompleted()
        {
            Log.Trace("Playback completed, start next track");

            Next();
        }

        public override void Initialize()
        {
            State = AudioState.Loading;
            _streamingPlayer = new StreamingPlayer();
        }

        /// <summary>
        /// The _wired flag stops the handlers from being subscribed twice when Start runs
        /// repeatedly; a double subscription would make each player event run its handler twice.
        /// </summary>
        private void Wire()
        {
            if (_wired)
                return;
            _wired = true;
            _streamingPlayer.OnPlay += HandlePlay;
            _streamingPlayer.OnUpdate += HandleUpdate;
            _streamingPlayer.OnComplete += HandleComplete;
            _streamingPlayer.OnError += HandleError;
        }

        /// <summary>
        /// Runs without checking _wired, because removing a handler that is not subscribed leaves a
        /// C# event unchanged.
        /// </summary>
        private void Unwire()
        {
            _wired = false;
            _streamingPlayer.OnPlay -= HandlePlay;
            _streamingPlayer.OnUpdate -= HandleUpdate;
            _streamingPlayer.OnComplete -= HandleComplete;
            _streamingPlayer.OnError -= HandleError;
        }

        /// <summary>
        /// The background playback task raises this once a decoder exists, so the state moves from
        /// Loading to Playing here rather than in Start.
        /// </summary>
        private void HandlePlay(object sender, System.EventArgs e)
        {
            State = AudioState.Playing;
        }

        private void HandleUpdate(object sender, System.EventArgs e)
        {
            UpdatePlaybackInfo();
        }

        private void HandleComplete(object sender, System.EventArgs e)
        {
            PlaybackCompleted();
        }

        private void HandleError(object sender, PlaybackErrorEventArgs e)
        {
            State = AudioState.Stopped;
            OnStreamingError(e.Error.Message);
            DispatchError(e);
        }

        private void OnStreamingError(string message)
        {
            StopPlayer();

            // Skips to the next playlist entry while one remains; on the last entry, or when there
            // is no playlist, the URL goes to an external player instead.
            if (_playList != null && _playListIdx < _playList.Count - 1)
            {
                Next();
            }
            else
            {
                OpenExternalPlayer();
            }
        }

        private void OpenExternalPlayer()
        {
            // Without a playlist the last started URL is used; otherwise the first playlist entry
            // is used, or the playlist's own URL when that entry is null.
            var url = _playList.IsNullOrEmpty() ? _url : _playList.First() ?? _playListUrl;
            
            // A second consecutive forward of the same URL is refused once and the marker is
            // cleared, so a repeated failure does not reopen the external app but a later attempt
            // is let through; Start also clears the marker whenever native playback begins.
            if (_forwardedUrl == url)
            {
                _forwardedUrl = null;
                return;
            }

            _forwardedUrl = url;

            var contentType = _streamingPlayer.ContentType.OrWhenNullOrEmpty("audio/*");
            var intent = new Intent();
            intent.SetAction(Intent.ActionView);
            intent.SetDataAndType(Uri.Parse(url), contentType);

            // The app's own audio service is stopped before the hand-off, so the two do not play
            // at once.
            ServiceLocator.Default.Resolve<IAudioService>().Stop();

            // When no installed activity resolves the intent, a short toast is shown instead of
            // starting one.
            UIManager.Execute(() =>
            {
                if (Application.Context.PackageManager.QueryIntentActivities(intent, 0).Count > 0)
                {
                    UIManager.StartActivity(intent);

                }
                else
                {
                    Toast.MakeText(Runtime.ApplicationInstance.CurrentActivity ?? Application.Context, L.S["No app found to play the audio"], ToastLength.Short).Show();
                }

            });
        }

        /// <summary>
        /// Leaves _streamingPlayer null, so Initialize must run again before any other playback
        /// call.
        /// </summary>
        private void DestroyMediaPlayer()
        {
            if (_streamingPlayer != null)
            {
                Unwire();
                _streamingPlayer.Reset();
                _streamingPlayer = null;

            }
            State = AudioState.Released;
        }

        /// <summary>
        /// Calls ResetPlayList, then prefers the track's own stream URL over its album's; the
        /// active track is set only when the URL parses, so an invalid URL leaves both the state
        /// and the active track unchanged.
        /// </summary>
        private void Start(DWTrack track)
        {
            ResetPlayList();

            string url;
            if (!string.IsNullOrEmpty(track.StreamUrl))
            {
                
                if (Validation.TryParseUrl(track.StreamUrl, out url, false, true))
                {
                    SetActiveTrack(track);
                    Start(url);
                }
            }
            else if (track.Album != null && !string.IsNullOrEmpty(track.Album.StreamUrl))
            {
                
                if (Validation.TryParseUrl(track.Album.StreamUrl, out url, false, true))
                {
                    SetActiveTrack(track);
                    Start(url);
                }
            }


       }

        /// <summary>
        /// _url is recorded before the playlist check so that OpenExternalPlayer can fall back to
        /// it.
        /// </summary>
        protected override void Start(string url, bool shouldRetry = true)
        {
            if (url.IsNullOrEmpty())
            {
                return;
            }
            if (State == AudioState.Playing && url == _url)
            {
                return;
            }
            _url = url;

            if (IsPlaylist(url))
            {
                StartPlayList(url);
                return;
            }

            // MediaCodec and MediaExtractor, which the player decodes with, exist only from API
            // level 16, so older devices go straight to an external player.
            if ((int) Build.VERSION.SdkInt < 16)
            {
                OpenExternalPlayer();
                return;
            }

            try
            {
                // Handlers are wired before Play, because the player raises OnPlay from its
                // background task and that event must not be missed.
                Wire();
                _forwardedUrl = null;
                // Play returns false when the URL is already playing or was only resumed from
                // pause, and in that case the state is left as it is.
                if (_streamingPlayer.Play(url))
                {
                    State = AudioState.Loading;
                }
            }
            catch (IllegalStateException)
            {
                // Stops the player and retries the same URL once; passing false on the second call
                // prevents an endless retry loop.
                StopPlayer();
                if (shouldRetry)
                {
                    Start(url, false);
                }
            }
            catch (System.Exception ex)
            {
                StopPlayer();
                Log.Error(ex);
            }
        }

       
        /// <summary>
        /// Position and duration are zeroed and pushed out through UpdatePlaybackInfo before the
        /// state becomes Stopped; unwiring last means the OnStop or OnError that the background
        /// task raises after its loop ends reaches no handler here.
        /// </summary>
        private void StopPlayer()
        {
            _position = 0;
            Duration = 0;

            _streamingPlayer.Stop();
            UpdatePlaybackInfo();

            State = AudioState.Stopped;
            Unwire();
        }


        /// <summary>
        /// From Stopped or Released the active track is started again from the beginning; from any
        /// other state the player is resumed in place after the duration is refreshed.
        /// </summary>
        private void Start()
        {
            if (!_streamingPlayer.IsPlaying)
            {
                _position = 0;
                if (_state == AudioState.Stopped
                    || _state == AudioState.Released)
                {
                    Start(ActiveTrack);
                }
                else
                {
                    // Duration comes from the player, which reads it from the stream format in
                    // microseconds; it is converted to milliseconds to match the position.
                    Duration = _streamingPlayer.Duration / 1000;
                    _streamingPlayer.Resume();
                    State = AudioState.Playing;
                }
            }
            else
            {
                State = AudioState.Playing;
            }
        }
        
        public override void Release()
        {
            DestroyMediaPlayer();
            base.Release();
        }
    }
}

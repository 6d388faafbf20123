/*
 * Plays tracks through WebMediaPlayer as the singleton IAudioPlayer registered for PlayerType.Web,
 * and Initialise must create _webPlayer before the other members are used. Play(Track) resolves a
 * stream URL, and StartAudio(string) then sends it to the base web player, to an external app on
 * devices older than JellyBean, or to WebMediaPlayer.Open. Events from WebMediaPlayer drive the
 * state: started sets Playing, position changes tick the timer, completion finishes the track, and
 * errors stop playback. After an error the player moves on in the queue or hands the stream to an
 * external app through an ACTION_VIEW intent. Handlers are attached on each start and detached on
 * every stop, and the _handlersAttached flag keeps them from being added twice.
 */
using System;
using System.Linq;
using Android.Content;
using Pelvedor;
using Pelvedor.IoC;
using A;

namespace A
{
    [Registration(typeof(IAudioPlayer), RegistrationType.Singleton, PlayerType.Web)]
    internal sealed class WebAudioPlayer : AudioPlayerBase
	{
        #region Fields
        private string _currentDataSource;
		private float _volume;
        private string _lastTrackPlay;
        WebMediaPlayer _webPlayer;
        private bool _handlersAttached;
		#endregion

		#region Properties
        public override int CurrentPosition
		{
			get {
                // Non-positive positions read as 0; other values are divided by 1000 with integer
                // division, so 65432 becomes 65.
                if (_webPlayer.CurrentPosition <= 0)
                {
                    return 0;
                }
                return (int)(_webPlayer.CurrentPosition/1000);
            }
        }
		
		public override float Volume
		{
			get{ return this._volume;}
			set
			{
				// The value is only stored and is never passed to the web player.
				this._volume = value;
			}
		}
		public override bool IsNativePlayer 
		{
			get { return false; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Play / resume this instance.
		/// </summary>
		public override void Play()
		{
			if(this.State != AudioState.Playing)
                this.StartAudio ();
		}
		
		/// <summary>
		/// Play the specified track.
		/// </summary>
		/// <param name="track">Track.</param>
		public override void Play(Track track)
		{
			// A different track loads even during playback, while asking for the track already
			// playing does nothing.
			if(this.State != AudioState.Playing || this.ActiveTrack != track )
                this.StartAudio(track);
		}

		/// <summary>
		/// Pause this instance.
		/// </summary>
		public override void Pause()
		{
			if(_webPlayer.IsPlaying)
				_webPlayer.Pause();
			
			// State becomes Paused whether or not the player was playing.
			this.State = AudioState.Paused;
		}
		
		public override void Stop()
		{
			StopPlayback ();
		}
		
		public override void Seek(int position)
		{
			// Unlike the native player, this forwards every seek whatever the state.
			_webPlayer.SeekTo (position);
		}
        #endregion
		
		#region Handlers

		private void FinishTrack()
		{
			Logger.Verbose("Track finished");
			this.TrackFinished ();
		}

		void OnPlaybackStarted(object sender, EventArgs e)
		{
			this.State = AudioState.Playing;
		}

		void OnPositionChanged(object sender, EventArgs e)
		{
			this.OnTimerTick ();
		}

		void OnTrackFinished(object sender, EventArgs e)
		{
			this.FinishTrack ();
		}

		void OnMediaPlaybackError(object sender, PlaybackErrorEventArgs e)
		{
			// State becomes Stopped first, then the queue or external-app fallback runs, and the
			// base class is notified last.
			this.State = AudioState.Stopped;
			this.InternalOnMediaPlaybackError(e.Error.Message);
			this.OnPlaybackError (e);
        }
        private void InternalOnMediaPlaybackError(string auxText)
        {
            // StopPlayback detaches the handlers, so no more player events arrive until the next
            // StartAudio.
            StopPlayback();

            if (Queue != null)
            {
                // When later tracks remain, TrackFinished moves on; otherwise the stream goes to
                // an external app.
                if (CurrentTrackIndex < this.Queue.Count - 1)
                {
                    this.TrackFinished();
                    return;
                }
            }
            ExternalIntentPlayer();
        }

        private void ExternalIntentPlayer()
        {
            // With a null or empty queue this is the current data source; otherwise it is the
            // queue's first entry, or DefaultTrackUri when that entry is null.
            var track = CollectionHelper.IsNullOrEmpty(this.Queue) ? this._currentDataSource : this.Queue.First() ?? DefaultTrackUri;
            // If the same track is requested twice in a row, the second request is skipped and
            // clears the marker, so a third request would open it again. StartAudio also clears
            // the marker before each Open.
            if (_lastTrackPlay == track)
            {
                _lastTrackPlay = null;
                return;
            }
            else
            {
                _lastTrackPlay = track;
            }
            // The player's content type becomes the intent's MIME type, with ".mp3" given to
            // StringHelper.OrDefault as the fallback.
            var streamTyepe = StringHelper.OrDefault(_webPlayer.ContentType, ".mp3");
            var intent = new Intent();
            intent.SetAction(Intent.ActionView);
            intent.SetDataAndType(Android.Net.Uri.Parse(track), streamTyepe);
            // The conversion tracker is flushed before the stream is handed to another app.
            BaseHost.Instance.Get<IConversionTracker>().Flush();
            PlatformHelper.BeginInvokeOnMainThread(() =>
            {
                // On the main thread, the activity opens only if some installed app handles the
                // intent; otherwise a short toast shows the NO_PLAYER_WITH_CONTENTTYPE string.
                if(Android.App.Application.Context.PackageManager.QueryIntentActivities(intent,0).Count>0)
                {
                    PlatformHelper.OpenActivity(intent, null);
                    return;
                }
                var toast = Android.Widget.Toast.MakeText(AppState.Current.Activity??Android.App.Application.Context, StringResources.Default["NO_PLAYER_WITH_CONTENTTYPE"], Android.Widget.ToastLength.Short);
                toast.Show();
            });
        }

        #endregion

        #region Methods
        
        public override void Initialise()
		{
            this.State = AudioState.Loading;
            _webPlayer = new WebMediaPlayer();
		}

		private void AttachHandlers()
		{
			// This guard keeps repeated starts from subscribing the handlers more than once.
			if (_handlersAttached)
				return;

			_handlersAttached = true;
			_webPlayer.PlaybackStarted += this.OnPlaybackStarted;
			_webPlayer.PositionChanged += this.OnPositionChanged;
			_webPlayer.PlaybackCompleted += this.OnTrackFinished;
			_webPlayer.PlaybackError += this.OnMediaPlaybackError;
		}

		private void DetachHandlers()
		{
			_handlersAttached = false;
			_webPlayer.PlaybackStarted -= this.OnPlaybackStarted;
			_webPlayer.PositionChanged -= this.OnPositionChanged;
			_webPlayer.PlaybackCompleted -= this.OnTrackFinished;
			_webPlayer.PlaybackError -= this.OnMediaPlaybackError;
		}
		
		private void ReleasePlayer()
        {
            if (_webPlayer != null)
            {
                if (_webPlayer.IsPlaying)
                    _webPlayer.Stop();

                // Handlers come off before the player is disposed and the field is cleared. State
                // becomes Released even when there was no player.
                this.DetachHandlers();
                _webPlayer.Dispose();
                _webPlayer = null;
            }

            this.State = AudioState.Released;
        }

		private void StartAudio(Track track)
		{
            this.InitPlaybackToken();

            string url;
            if (!string.IsNullOrEmpty(track.StreamUrl))
            {
				if (UrlResolver.TryResolve(track.StreamUrl, out url, false, true))
				{
					this.SetActiveTrack(track);
					this.StartAudio(url);
				}
			}
			else
			{
                if (track.Album != null)
                {
                    if (!string.IsNullOrEmpty(track.Album.StreamUrl))
                    {
						if (UrlResolver.TryResolve(track.Album.StreamUrl, out url, false, true))
						{
                            this.SetActiveTrack(track);
                            // Unlike the native player, an album stream starts here with no offset
                            // or seek.
                            this.StartAudio(url);
                        }
                    }
                }
            }
        }

        protected override void StartAudio(string dataSourceUrl, bool tryAgain = true)
        {

			Throw.IfNullOrEmpty ("dataSourceUrl", dataSourceUrl);
			Logger.Info("this.StartAudio({0})",dataSourceUrl);

            if (this.State == AudioState.Playing && dataSourceUrl == this._currentDataSource) return;

			this._currentDataSource = dataSourceUrl;


            if (this.PlayToWeb(dataSourceUrl))
            {
				this.OpenWebPlayer(dataSourceUrl);
				return;
            }

            // Devices older than JellyBean always go straight to an external app.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.JellyBean)
            {
                this.ExternalIntentPlayer();
                return;
            }
            try
            {
                // Handlers are attached before Open so that events raised while opening are
                // received.
                this.AttachHandlers();
                this._lastTrackPlay = null;
                if (_webPlayer.Open(dataSourceUrl))
                {
                    // State becomes Loading only when Open reports success; PlaybackStarted later
                    // moves it to Playing.
                    this.State = AudioState.Loading;
                }
            }
            catch (Java.Lang.IllegalStateException)
            {
                StopPlayback();
                if (tryAgain)
                    StartAudio(dataSourceUrl, false);
            }
            catch (Exception ex)
            {
                StopPlayback();
                Logger.Exception(ex);
            }
        }
		
		private void StopPlayback ()
		{
			// Position and Duration are zeroed before OnTimerTick. State always becomes Stopped,
			// and the handlers are detached.
			this.Position = 0;
			this.Duration = 0;
			if(_webPlayer!= null)
			{
				_webPlayer.Stop();
			}
            this.OnTimerTick();
			this.State = AudioState.Stopped;
			this.DetachHandlers();
		}

		private void StartAudio ()
		{
			if(!_webPlayer.IsPlaying)
			{
				this.Position = 0;
				// If the current or previous state is Stopped or Released, Play reloads
				// ActiveTrack from the start instead of resuming. For example, Play after Stop
				// goes through StartAudio(Track) again.
				if (this.State == AudioState.Stopped || this.State == AudioState.Released ||
				    this.PreviousState == AudioState.Stopped || this.PreviousState == AudioState.Released)
				{
					this.StartAudio(this.ActiveTrack);
					return;
				}
				// Duration is divided by 1000, the same scaling that CurrentPosition uses.
				this.Duration = (int)(_webPlayer.Duration / 1000);
				_webPlayer.Start();
				this.State = AudioState.Playing;
				return;
            }
            // If the player is already playing, only the state is updated.
            this.State = AudioState.Playing;

		}
		
		public override void Dispose ()
		{
			// Releasing the player first detaches its handlers and disposes it before the base
			// class disposes.
			this.ReleasePlayer ();
			base.Dispose();
		}
		#endregion	
	}
}

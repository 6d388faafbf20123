/*
 * Plays tracks through Android's native MediaPlayer as the singleton IAudioPlayer registered for
 * PlayerType.Native, and Initialise must create the player before the other members are used.
 * Play(Track) resolves the track's own stream URL, or its album's URL plus a pending offset kept
 * in CurrentBits. StartAudio(string) then resets the player, sets the source and calls
 * PrepareAsync. When the Prepared event fires, OnTrackPrepared starts playback and applies that
 * offset once. On completion the player moves to the next queued track or pauses. If the media
 * server dies, the player is rebuilt and the current source restarts; other errors skip ahead in
 * the queue or are logged and reported to the base class.
 */
using Android.Media;
using MediaPlayer = Android.Media.MediaPlayer;
using System;
using System.Text;
using Android.OS;
using Android.App;
using Pelvedor;
using Pelvedor.IoC;
using A;

namespace A
{
	[Registration(typeof(IAudioPlayer), RegistrationType.Singleton, PlayerType.Native)]
	internal sealed class HTML5AudioPlayer : AudioPlayerBase
	{
       
		/// <summary>
		/// When not playing, this returns the stored Position instead of the player's own value.
		/// Seek sets Position while paused, so a paused seek shows its target. A null or disposed
		/// player reports 0.
		/// </summary>
		public override int CurrentPosition
		{
			get
			{
				if(!AndroidExtensions.IsNullOrDisposed(this._mediaPlayer))
				{
					if(!this._mediaPlayer.IsPlaying)
						return this.Position;
					return this._mediaPlayer.CurrentPosition;
				}
				else 
					return 0;
			}
		}

		private string _currentDataSource;
		private MediaPlayer _mediaPlayer;
		/// <summary>
		/// Starts at full volume, the top of MediaPlayer's 0.0–1.0 range.
		/// </summary>
		private float _volume = 1.0f;
        /// <summary>
        /// Pending seek target, with -1 meaning none. It is set to the track offset for album
        /// streams, and it is applied once, at prepare or on the already prepared stream.
        /// </summary>
        int CurrentBits = -1;
        
		public override float Volume
		{
			get { return this._volume; }
			set
			{
				this._volume = value;
				// The same value goes to the left and right channels of the player that
				// InitMediaPlayer created.
				this._mediaPlayer.SetVolume (value, value);	
			}
		}
        
		public override bool IsNativePlayer 
		{
			get { return true; }
		}
		#region Methods
        
		/// <summary>
		/// Play / resume this instance.
		/// </summary>
		public override void Play()
		{
			// This only starts or resumes the player that is already prepared; it does not load a
			// source.
			if(State != AudioState.Playing)
				this.StartAudio ();
		}
        
		/// <summary>
		/// Play the specified track.
		/// </summary>
		/// <param name="track">Track.</param>
		public override void Play(Track track)
		{
			// A different track is loaded even during playback, while asking for the track that is
			// already playing does nothing.
			if(State != AudioState.Playing || this.ActiveTrack != track )
				this.StartAudio (track);
		}

		/// <summary>
		/// Pause this instance.
		/// </summary>
		public override void Pause()
		{
			if(this._mediaPlayer.IsPlaying)
				this._mediaPlayer.Pause();
            
			// Timer ticks stop, and State becomes Paused even if the player was not playing.
			StopTimer();
			this.State = AudioState.Paused;
		}
		
		/// <summary>
		/// Stops playback
		/// </summary>
		public override void Stop()
		{
			// Passing true publishes the Stopped state; StartAudio uses Stop(false) to reset the
			// player without publishing it.
			this.Stop(true);
		}
		
		public override void Seek (int position)
		{
			// Playing and paused players seek at once. In other states the target is dropped.
			if(this._mediaPlayer.IsPlaying)
            {
                this._mediaPlayer.SeekTo(position);
            }
            else if (State == AudioState.Paused)
            {
                this._mediaPlayer.SeekTo(position);
                // Only this branch stores Position, because CurrentPosition reads Position
                // whenever the player is not playing.
                this.Position = position;
            }
		}
		
		/// <summary>
		/// Triggers the next track in queue,or stops
		/// </summary>
        public override void TrackFinished()
		{
			if(Queue != null)
			{
				// With a queue of 3 and the index at 1, index 2 plays next; at index 2 playback
				// pauses. Without a queue the base class decides.
				if(CurrentTrackIndex < this.Queue.Count - 1)
				{
					this.StartAudio(this.Queue[++this.CurrentTrackIndex]);
				}
				else
				{
					this.Pause();
				}
			}
			else
				base.TrackFinished();
		}
		
		void OnTrackFinished(object sender, EventArgs e)
		{
			Logger.Verbose("Track finished");
			TrackFinished();
		}
		
		void OnTrackPrepared(object sender, EventArgs e)
		{
			// This runs after PrepareAsync finishes. Seek comes after starting because Seek drops
			// the target unless the player is playing or paused. Resetting CurrentBits to -1 makes
			// the offset apply only once.
			this.StartAudio();
            
			if(CurrentBits != -1)
            {
                this.Seek(CurrentBits);
                CurrentBits = -1;
            }
		}
		
		void OnPlaybackError(object sender,MediaPlayer.ErrorEventArgs e)
		{
			// The player is released and rebuilt with a wake lock, then the same source restarts
			// without looking at the queue. InitMediaPlayer sets State to Loading, so StartAudio's
			// same-source shortcut cannot skip the reload.
			if(e.What == MediaError.ServerDied)
			{
                Logger.Error("PodcastPlayer: ServerDied");
                this.ReleasePlayer();
                this.InitMediaPlayer(true);
                this.StartAudio(this._currentDataSource);
                return;
            }

            if (Queue != null)
            {
				if(CurrentTrackIndex < this.Queue.Count - 1)
				{
					this.StartAudio(this.Queue[++this.CurrentTrackIndex]);
					return;
				}
			}
			var handled = HandlePlaybackError(this._mediaPlayer,e.What,e.Extra);
            base.OnPlaybackError(null);
		}
        public override void Initialise()
		{
			this.InitMediaPlayer ();
		}
		/// <summary>
		/// Inits the media player.
		/// </summary>
		void InitMediaPlayer(bool useWakeLock = true)
		{
			this.State = AudioState.Loading;
			this._mediaPlayer = new MediaPlayer();
			if(useWakeLock == true)
			this._mediaPlayer.SetWakeMode(Android.App.Application.Context,Android.OS.WakeLockFlags.Partial);
			this._mediaPlayer.Prepared += this.OnTrackPrepared;
			this._mediaPlayer.Completion += this.OnTrackFinished;
			this._mediaPlayer.Error += this.OnPlaybackError;
		}
		
		void ReleasePlayer()
		{
			if(this._mediaPlayer != null)
			{
				if(this._mediaPlayer.IsPlaying)
					this._mediaPlayer.Stop();
				
				// The handlers attached in InitMediaPlayer come off before the native player is
				// released and the field is cleared. State becomes Released even when there was no
				// player.
				this._mediaPlayer.Prepared -= this.OnTrackPrepared;
				this._mediaPlayer.Completion -= this.OnTrackFinished;
				this._mediaPlayer.Error -= this.OnPlaybackError;
				
				this._mediaPlayer.Release();
				this._mediaPlayer.Dispose();
				this._mediaPlayer=null;
			}
            
			this.State = AudioState.Released;
		}

		bool HandlePlaybackError (MediaPlayer mp, MediaError what, int extra)
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append ("Track was unplayable: ");

			// For example, an Unknown error with extra code -1004 logs "Track was unplayable:
			// Unknown (Unknown) Extra code -1004".
			switch (what) {
			case MediaError.NotValidForProgressivePlayback:
				sb.Append ("InvalidProgressiveProcessing");
					break;
			case MediaError.Unknown         :
				sb.Append ("Unknown");
					break;
			case MediaError.ServerDied      :
				sb.Append ("ServerDied");
					break;
			default:
					sb.Append ("Undefined error code");
					sb.Append (what);
					sb.Append (" / ");
					break;
			}
			sb.Append (" (" + what + ") Extra code ");
			sb.Append (extra);
			Logger.Warning (sb.ToString());

			return true;
		}

		
		/// <summary>
		/// The track's own stream URL wins over the album URL. If neither URL exists or resolves,
		/// nothing starts.
		/// </summary>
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
                            // This is set before StartAudio(url). If the same album stream is
                            // already playing, StartAudio seeks straight to the offset; otherwise
                            // OnTrackPrepared applies it. For example, an Offset of 120000 seeks
                            // the player 120000 ms in.
                            CurrentBits = (int)track.Offset;
                            this.StartAudio(url);
						}
					}
				}
			}
		}
  
		protected override void StartAudio(string dataSourceUrl, bool tryAgain = true)
		{
			Throw.IfNullOrEmpty("dataSourceUrl", dataSourceUrl);
			Logger.Info("this.StartAudio({0})",dataSourceUrl);
			//if already running a track from this DataSource are mediaPlayer already prepared
			if(this.State == AudioState.Playing && dataSourceUrl == this._currentDataSource)
			{
				if(CurrentBits != -1)
				{
					this.Seek(CurrentBits);
					CurrentBits = -1;
				}
				return;
			}

			this._currentDataSource = dataSourceUrl;

			if(this.PlayToWeb(dataSourceUrl))
			{
				this.OpenWebPlayer(dataSourceUrl);
				return;
			}
    
			try
			{
				// Reset puts the MediaPlayer back in its idle state, which SetDataSource needs.
				// Passing false keeps State from flipping to Stopped.
				this.Stop(false);
				
				this.State = AudioState.Loading;
				this._mediaPlayer.SetAudioStreamType (Stream.Music);
				this._mediaPlayer.SetDataSource(dataSourceUrl);
				// This returns at once; playback begins in OnTrackPrepared.
				this._mediaPlayer.PrepareAsync ();
			}
            catch (Java.Lang.IllegalStateException)
            {
                Stop(true);
                // An illegal-state failure gets one retry after a full stop, and tryAgain=false
                // stops a second retry. Any other failure stops and logs without a retry.
                if (tryAgain)
                    StartAudio(dataSourceUrl, false);
            }
            catch (Exception ex)
            {
				Stop(true);
				Logger.Error("StartAudio( {0} ) {1} ", dataSourceUrl, ex.ToString ());  
			}
		}
		
		private void Stop (bool notifyStop = true)
		{
			// Duration and Position are zeroed before the single OnTimerTick call below, so that
			// tick carries the zeroed values.
			this.Duration = 0;
			this.Position = 0;
			if(this._mediaPlayer!= null)
			{
				if(this._mediaPlayer.IsPlaying)
					this._mediaPlayer.Stop();

				this._mediaPlayer.Reset();
            }
			else
			{
				// With no player, State is left as it is even when notifyStop was true.
				notifyStop = false;
			}
			
			this.StopTimer();
            this.OnTimerTick();

			if(notifyStop)
			{
				this.State = AudioState.Stopped;
			}
		}
		
		private void StartAudio ()
		{
			// Position resets and Duration is read only when the player was not already playing;
			// the timer and the Playing state are set in both cases.
			if(!this._mediaPlayer.IsPlaying)
			{
				this.Position = 0;
				this.Duration = this._mediaPlayer.Duration;
				this._mediaPlayer.Start();
			}
			
			this.StartTimer ();
			this.State = AudioState.Playing;
		}
		
		public override void Dispose ()
		{
			// Releasing the player first unhooks its events before the base class disposes.
			this.ReleasePlayer ();
			base.Dispose();
		}
        
        
		#endregion	
	}
}

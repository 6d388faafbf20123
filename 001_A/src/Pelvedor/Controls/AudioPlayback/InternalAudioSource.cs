/*
 * Plays audio tracks and URLs through a single Android MediaPlayer, on top of the state, playlist
 * and update timer kept by BaseAudioSource. Start(url) resets the player and prepares it
 * asynchronously. From then on the player's Prepared, Completion and Error events drive playback:
 * IsPrepared starts the player or applies a queued seek, completion moves along the playlist, and
 * a dead media server gets a fresh player. _seekOnPrepared holds a seek that was asked for before
 * preparation finished. Initialize must run first, because most members dereference _mediaPlayer,
 * and Release sets it back to null.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Media.Session;
using Android.Text.Format;
using Android.Widget;
using Pelvedor.Controls.AudioPlayback;
using Pelvedor.Controls.AudioPlayback.AudioSources;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.Controls.AudioPlayback;
using MediaPlayer = global::Android.Media.MediaPlayer;

[IoC.ServiceRegistration(typeof(IAudioSource), RegistrationType.Singleton, Pelvedor.Services.AudioSource.Internal)]
internal class InternalAudioSource : BaseAudioSource
{
	/// <summary>
	/// URL last passed to Start(url). It is compared so the stream already playing is not
	/// restarted, and it is reused to reload after the media server dies.
	/// </summary>
	string _url;
	MediaPlayer _mediaPlayer;

	/// <summary>
	/// While playing, this reads the player's live position. When paused or stopped it returns the
	/// stored _position, which StopPlayer and Start() reset to 0.
	/// </summary>
	public override int CurrentPosition
	{
		get
		{
			if (!_mediaPlayer.IsDisposed())
			{
				if (!_mediaPlayer.IsPlaying)
				{
					return _position;
				}

				return _mediaPlayer.CurrentPosition;
			}
			else
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Position to seek to once preparation finishes, where -1 means no seek is queued. Seek sets
	/// it while stopped, and Start(track) sets it for album offsets.
	/// </summary>
	private int _seekOnPrepared = -1;

	private float _volume = 1f;
	public override float Volume
	{
		get => _volume;
		set
		{
			_volume = value;
			_mediaPlayer.SetVolume(value, value);
		}
	}

	public override bool SupportsVolume => true;

	public InternalAudioSource() : base()
	{
	}

	public override void Play()
	{
		if (State != AudioState.Playing)
		{
			Start();
		}
	}

	public override void Play(DWTrack track)
	{
		// The tracks are compared by reference, so a different instance describing the same track
		// still restarts playback.
		if (State != AudioState.Playing || !ReferenceEquals(ActiveTrack, track))
		{
			Start(track);
		}
	}

	public override void Pause()
	{
		if (_mediaPlayer.IsPlaying)
		{
			_mediaPlayer.Pause();
		}
		StopUpdateTimer();
		State = AudioState.Paused;
	}

	public override void Stop()
	{
		StopPlayer();
	}

	public override void Seek(int position)
	{
		// A seek applies at once only while the player is playing. While stopped it waits for
		// IsPrepared, and in any other state, such as paused or loading, the request is not kept.
		if (_mediaPlayer.IsPlaying)
		{
			_mediaPlayer.SeekTo(position);
		}
		else if (State == AudioState.Stopped)
		{
			_seekOnPrepared = position;
		}
	}

	public override void Next()
	{
		if (_playList == null)
		{
			base.Next();
		}
		else
		{
			// Example: with 3 entries at index 1, the index becomes 2 and that entry starts. At
			// index 2 the last entry has ended, so playback pauses.
			if (this._playListIdx < _playList.Count - 1)
			{
				this.Start(_playList[_playListIdx += 1], true);
			}
			else
			{
				this.Pause();
			}
		}
	}

	void PlaybackCompleted(object sender, EventArgs e)
	{
		System.Log.Trace("Playback completed, start next track");
		this.Next();
	}

	void IsPrepared(object sender, EventArgs e)
	{
		// Playback starts as soon as preparation finishes unless paused meanwhile; the queued seek
		// comes after, once it is playing.
		if (State == AudioState.Paused)
		{
			// Paused while loading: the player moves to the queued position without starting, so a
			// later Play resumes from there.
			if (this._seekOnPrepared != -1)
			{
				this._mediaPlayer.SeekTo(this._seekOnPrepared);
				this._seekOnPrepared = -1;
			}
			return;
		}

		this.Start();

		if (this._seekOnPrepared != -1)
		{
			this.Seek(this._seekOnPrepared);
			this._seekOnPrepared = -1;
		}
	}

	void PlaybackError(object sender, MediaPlayer.ErrorEventArgs e)
	{

		// A dead server invalidates the player, so it is released and rebuilt before _url is
		// reloaded. The resulting Loading state keeps the Playing/same-URL check in Start from
		// skipping the reload.
		if (e.What == MediaError.ServerDied)
		{
			System.Log.Info("[InternalAudioSource] Retry with a new MediaPlayer");

			// Initialize a new MediaPlayer
			this.DestroyMediaPlayer();
			this.InitMediaPlayer(true);

			// try to play the last media again
			this.Start(_url);
		}
		else
		{
			// Other errors skip to the next playlist entry while one remains. Only a failure with
			// no further entry is logged and dispatched.
			if (_playList != null && this._playListIdx < _playList.Count - 1)
			{
				Next();
			}
			else
			{
				LogError(_mediaPlayer, e.What, e.Extra);
				DispatchError(null);
			}
		}
	}

	public override void Initialize()
	{
		this.InitMediaPlayer(true);
	}

	void InitMediaPlayer(bool setWakeMode = true)
	{
		State = AudioState.Loading;

		this._mediaPlayer = new MediaPlayer();
		if (setWakeMode)
		{
			// A partial wake lock keeps the CPU running while the screen is off, so playback
			// continues.
			this._mediaPlayer.SetWakeMode(Application.Context, WakeLockFlags.Partial);
		}

		// DestroyMediaPlayer detaches these three handlers again before it releases the player.
		this._mediaPlayer.Prepared += IsPrepared;
		this._mediaPlayer.Completion += PlaybackCompleted;
		this._mediaPlayer.Error += PlaybackError;

	}

	void DestroyMediaPlayer()
	{
		if (_mediaPlayer != null)
		{
			if (_mediaPlayer.IsPlaying)
			{
				_mediaPlayer.Stop();
			}

			this._mediaPlayer.Prepared -= IsPrepared;
			this._mediaPlayer.Completion -= PlaybackCompleted;
			this._mediaPlayer.Error -= PlaybackError;
			this._mediaPlayer.Release();
			this._mediaPlayer.Dispose();
			this._mediaPlayer = null;
		}

		State = AudioState.Released;
	}

	/// <summary>
	/// Example: ServerDied with extra 5 logs "Media Player Error: Server Died:  (ServerDied) 5".
	/// The method returns true in every case.
	/// </summary>
	bool LogError(MediaPlayer mp, MediaError what, int extra)
	{
		var msg = new System.Text.StringBuilder();
		msg.Append("Media Player Error: ");
		switch (what)
		{
			case MediaError.ServerDied:
				msg.Append("Server Died: ");
				break;
			case MediaError.Unknown:
				msg.Append("Unknown");
				break;

			case MediaError.NotValidForProgressivePlayback:
				msg.Append("Not Valid for Progressive Playback");
				break;
			default:
				msg.Append(" Non standard (");
				msg.Append(what);
				msg.Append(")");
				break;

		}
		msg.Append(" (" + what.ToString() + ") ");
		msg.Append(extra);

		System.Log.Warning(msg.ToString());

		return true;

	}

	private void Start(DWTrack track)
	{
		ResetPlayList();

		string url;
		// A non-empty track URL takes precedence. If it fails to parse, nothing plays and the
		// album URL is not tried.
		if (!string.IsNullOrEmpty(track.StreamUrl))
		{
			if (Validation.TryParseUrl(track.StreamUrl, out url, false, true))
			{
				SetActiveTrack(track);
				this.Start(url);
			}
		}
		else if (track.Album != null && !string.IsNullOrEmpty(track.Album.StreamUrl) && Validation.TryParseUrl(track.Album.StreamUrl, out url, false, true))
		{
			SetActiveTrack(track);
			// For an album stream, the track's Offset is truncated to int and queued for SeekTo in
			// IsPrepared.
			_seekOnPrepared = (int)track.Offset;
			this.Start(url);
		}
	}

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

		this._url = url;

		// If url contains a playlist call for it and return
		if (IsPlaylist(url))
		{
			this.StartPlayList(url);
			return;
		}


		try
		{
			// Returns the player to its idle state without publishing Stopped, since Loading
			// follows immediately.
			StopPlayer(false);
			State = AudioState.Loading;

			this._mediaPlayer.SetAudioAttributes(new AudioAttributes.Builder().SetContentType(AudioContentType.Music).Build());
			this._mediaPlayer.SetDataSource(url);
			// PrepareAsync returns at once, and playback continues in IsPrepared when the Prepared
			// event fires.
			this._mediaPlayer.PrepareAsync();

		}
		catch (Java.Lang.IllegalStateException)
		{
			StopPlayer();
			// The retry passes false, so a second IllegalStateException only stops the player.
			if (shouldRetry)
			{
				this.Start(url, false);
			}
		}
		catch (System.Exception ex)
		{
			StopPlayer();
			System.Log.Info("Error in playback with URL '{0}': {1}", url, ex.ToString());

		}

	}

	void StopPlayer(bool setState = true)
	{
		this._position = 0;
		this.Duration = 0;
		if (_mediaPlayer != null)
		{
			if (_mediaPlayer.IsPlaying)
			{
				_mediaPlayer.Stop();
			}
			_mediaPlayer.Reset();
		}
		else
		{
			// With no player there is nothing to stop, so the state is left unchanged.
			setState = false;
		}

		StopUpdateTimer();
		UpdatePlaybackInfo();
		if (setState)
		{
			State = AudioState.Stopped;
		}

	}

	void Start()
	{
		if (!this._mediaPlayer.IsPlaying)
		{
			// When the player is not already playing, _position is reset and Duration is read from
			// the prepared player before it starts.
			this._position = 0;
			Duration = this._mediaPlayer.Duration;
			this._mediaPlayer.Start();
		}
		StartUpdateTimer();
		State = AudioState.Playing;
	}

	public override void Release()
	{
		DestroyMediaPlayer();
		base.Release();
	}

}

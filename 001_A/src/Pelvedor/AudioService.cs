/*
 * Runs the app's audio playback as a singleton service. It picks an IAudioSource implementation
 * through the service locator, sends play, pause, seek and track navigation to it, and re-raises
 * that source's track, album, time, state and error events as its own. Before playback starts it
 * checks the network, asks Android for audio focus, registers media button and noisy-audio
 * receivers, and shows the music player view. Each state change from the source then updates wifi
 * and wake locks, the action bar progress bar, the playback notification, remote control metadata
 * and a network-change listener. On an error from a non-streaming source it switches to streaming
 * and replays the same position, and Release and Dispose undo the registrations.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Media.Session;
using Android.Net.Wifi;
using Android.OS;
using Android.Text;
using Android.Widget;
using Android.Runtime;

using Android.Support.V4.App;

using static Pelvedor.AppData;
using static Pelvedor.AppData.Services;

using Java.Lang;
using Pelvedor.Services;
using Pelvedor.IoC;
using Pelvedor.Controls.AudioPlayback;
using Pelvedor.Controls.AudioPlayback.Helpers;
using Pelvedor.Core.Base;
using Pelvedor.Controls.ActionBar;
using System.Runtime;
using System.Collections.Generic;
using Pelvedor.Controls.AudioPlayback.Helpers.UI;
using System.Text.RegularExpressions;
using Android.Graphics.Drawables;
using System.Drawing;

namespace Pelvedor
{
	/// <summary>
	/// Registered as the IAudioService singleton; on SDK 26 and above the constructor also disposes
	/// the previous static instance and takes its place.
	/// </summary>
	[IoC.ServiceRegistration (typeof (IAudioService), RegistrationType.Singleton)]
	class AudioService : Java.Lang.Object, IAudioService, IAudioSource, AudioManager.IOnAudioFocusChangeListener, global::Android.Media.MediaPlayer.IOnCompletionListener, global::Android.Media.MediaPlayer.IOnPreparedListener
	{
		ComponentName _remoteControlReceiver;
		NoisyAudioStreamReceiver _noisyAudioStreamReceiver;

		AudioSource _audioSource;
		/// <summary>
		/// The resolved source for _audioSource; it is null until Source is first read and also
		/// when the kind is None.
		/// </summary>
		IAudioSource _source;
		IMusicPlayer _player;

		bool _noisyAudioReceiverRegistered;
		bool _hasAudioFocus;
		/// <summary>
		/// GiveUpAudioFocus reads this together with _hasAudioFocus and resets both to their
		/// no-focus values after a granted abandon.
		/// </summary>
		AudioFocusType audioFocus = AudioFocusType.NoFocusNoDuck;

		/// <summary>
		/// Built once in Initialize and passed to both RequestAudioFocus and
		/// AbandonAudioFocusRequest, because abandoning needs the same request object that was
		/// granted.
		/// </summary>
		AudioFocusRequestClass focusRequest;

		/// <summary>
		/// Cached only by Initialize, so it stays null when the constructor skipped Initialize
		/// below SDK 26; the AudioManager property fetches the service on each read instead.
		/// </summary>
		AudioManager audioManager;

		public event EventHandler<CurrentAudioSourceChangedEventArgs> AudioSourceChanged;
		public event Action<DWTrack> TrackChanged;
		public event Action<DWAlbum> AlbumChanged;

		public event EventHandler<DurationChangedEventArgs> CurrentPlaybackTimeChanged;
		public event EventHandler<AudioStateChangedEventArgs> StateChanged;

		global::Android.Media.MediaPlayer mediaPlayer;
		public event EventHandler Error;

		static AudioService instance;

		/// <summary>
		/// The last activity sender handled by ActivityChanged, so repeated notifications from the
		/// same activity do nothing.
		/// </summary>
		object _lastSender;
		/// <summary>
		/// True from the start of PreparePlay until the permission callback runs; the parameterless
		/// Play returns early while it is set.
		/// </summary>
		bool IsCheckingPermissions;

		Context Context
		{
			get
			{
				return global::Android.App.Application.Context;
			}
		}

		public AudioManager AudioManager
		{
			get { return Context.GetSystemService(Context.AudioService) as AudioManager; }
		}

		public AudioSource AudioSource
		{
			get
			{
				return _audioSource;
			}
			set
			{
				SwitchAudioSource(value);
			}
		}

		/// <summary>
		/// Reading this selects the Internal source on first access, so any playback property can
		/// resolve and initialize a source as a side effect. It can still return null when Internal
		/// isn't registered as a singleton, which is why callers go through NotNull.
		/// </summary>
		public IAudioSource Source
		{
			get 
			{
				if (_source == null)
				{
					AudioSource = AudioSource.Internal;
				}
				return _source;
			}
		}

		public DWAlbum ActiveAlbum
		{
			get
			{
				if (Source != null)
				{
					return Source.ActiveAlbum;
				}
				return null;
			}
		}

		public DWTrack ActiveTrack
		{
			get
			{
				if (Source != null)
				{
					return Source.ActiveTrack;
				}
				return null;
			}
		}

		/// <summary>
		/// Looks in the active track's album for the track numbered one higher; for example TrackNr
		/// 3 finds track 4. It gives null on the last track or when the numbering has a gap.
		/// </summary>
		public DWTrack NextTrack
		{
			get 
			{
				if (ActiveTrack == null || ActiveTrack.Album == null)
				{
					return null;
				}

				return ActiveTrack.Album.FirstOrDefault((t) => 
				{
					return t.TrackNr == ActiveTrack.TrackNr + 1;
				});
			}
		}

		/// <summary>
		/// Mirror of NextTrack: TrackNr 3 finds track 2, and the first track gives null.
		/// </summary>
		public DWTrack PreviousTrack
		{
			get 
			{
				if (ActiveTrack == null || ActiveTrack.Album == null)
				{
					return null;
				}

				return ActiveTrack.Album.FirstOrDefault((t) => 
				{
					return t.TrackNr == ActiveTrack.TrackNr - 1;
				});
			}
		}

		public int Duration
		{
			get
			{
				return Source.NotNull((i) => 
				{
					return i.Duration;
				});
			}
		}

		public int CurrentPosition
		{
			get
			{
				return Source.NotNull((i) =>
				{
					return i.CurrentPosition;
				});
			}
		}

		public float Volume
		{
			get
			{
				return Source.NotNull((i) =>
				{
					return i.Volume;
				});
			}
			set
			{
				Source.NotNull((i) => 
				{ 
					return i.Volume = value; 
				});
			}
		}

		public bool SupportsVolume
		{
			get
			{
				// Comparing with true turns a null Source into false instead of a null bool.
				return Source?.SupportsVolume == true;
			}
		}

		public AudioState State
		{
			get
			{
				return Source.NotNull((i) => 
				{
					return i.State;
				});
			}
		}

		/// <summary>
		/// Like the other state flags below, this reads State through Source, so it can trigger
		/// lazy source selection.
		/// </summary>
		public bool IsPlaying
		{
			get
			{
				return State == AudioState.Playing;
			}
		}

		public bool IsLoading
		{
			get
			{
				return State == AudioState.Loading;
			}
		}

		public bool IsPaused
		{
			get
			{
				return State == AudioState.Paused;
			}
		}

		public bool IsStopped
		{
			get
			{
				return State == AudioState.Stopped;
			}
		}

		/// <summary>
		/// Built once; a receiver instance is created only to read its Java class name for the
		/// ComponentName used in media button registration and in the broadcast intent.
		/// </summary>
		ComponentName RemoteControlReceiver
		{
			get
			{
				if (_remoteControlReceiver == null)
				{
					_remoteControlReceiver = new ComponentName (Context, new RemoteControlReceiver().Class.Name);
				}

				return _remoteControlReceiver;
			}
		}

		/// <summary>
		/// One receiver instance is reused, so UnregisterReceiver is given the same object that
		/// RegisterReceiver registered.
		/// </summary>
		NoisyAudioStreamReceiver NoisyAudioStreamReceiver
		{
			get
			{
				return _noisyAudioStreamReceiver = _noisyAudioStreamReceiver ?? new NoisyAudioStreamReceiver();
			}
		}

		/// <summary>
		/// Resolved lazily. ActivityChanged, Stop and HideMusicPlayer test _player directly so that
		/// they never create the player just to act on it.
		/// </summary>
		IMusicPlayer MusicPlayer
		{
			get
			{
				if (_player == null)
				{
					_player = ServiceLocator.Default.Resolve<IMusicPlayer>();
				}

				return _player;
			}
		}

		/// <summary>
		/// Order of preference: the active album's artwork, then the track's own album artwork but
		/// only when there is no active album, then the track's artwork. For example, an active
		/// album with empty artwork skips the second check because album isn't null, so the track's
		/// own artwork is returned.
		/// </summary>
		public string AlbumArtUrl
		{
			get
			{
				var track = ActiveTrack;
				var album = ActiveAlbum;

				if (album != null && !string.IsNullOrEmpty(album.ArtworkUrl))
				{
					return album.ArtworkUrl;
				}

				if (track != null)
				{
					if (track.Album != null && album == null && !string.IsNullOrEmpty(track.Album.ArtworkUrl))
					{
						return track.Album.ArtworkUrl;
					}
					else if (!string.IsNullOrEmpty(track.ArtworkUrl))
					{
						return track.ArtworkUrl;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Used when the runtime wraps an existing Java peer; this path skips Initialize and the
		/// activity subscription.
		/// </summary>
		public AudioService (IntPtr ptr, JniHandleOwnership transfer) : base (ptr, transfer)
		{			
		}

		public AudioService ()
		{
			// Only on SDK 26 and above does construction replace the previous instance, build the
			// focus request and subscribe to activity changes; below that, audioManager and
			// focusRequest stay null.
			if ((int)Build.VERSION.SdkInt >= 26)
			{
				if (instance != null)
					instance.Dispose();

				instance = this;

				Initialize();

				// Removing this instance's handler first keeps it from being subscribed twice.
				AMApplication.OnActivity -= ActivityChanged;
				AMApplication.OnActivity += ActivityChanged;
			}
		}

		/// <summary>
		/// When a different activity comes up and the player exists, the player view is removed
		/// unless audio is loading or playing, in which case it is shown again for the new
		/// activity.
		/// </summary>
		private void ActivityChanged(object sender, EventArgs e)
		{
			if (_player != null && _lastSender != sender)
			{
				_lastSender = sender;

				// Remove player, will get requested again later
				if (State != AudioState.Loading && State != AudioState.Playing)
				{
					MusicPlayer.Remove ();
				}
				else
                {
					MusicPlayer.Show ();
                }
			}
		}

		/// <summary>
		/// Builds a focus request that asks to gain focus for the music stream, with this service
		/// as the focus change listener.
		/// </summary>
		public void Initialize()
		{
			audioManager = Context.GetSystemService(Context.AudioService) as AudioManager;

			AudioAttributes aa = new AudioAttributes.Builder()
				.SetLegacyStreamType(Stream.Music)
				.Build();

			focusRequest = new AudioFocusRequestClass.Builder(AudioFocus.Gain)
				.SetAudioAttributes(aa)
				.SetOnAudioFocusChangeListener(this)
				.Build();
		}

		/// <summary>
		/// The permission callback only clears IsCheckingPermissions; the steps below don't wait
		/// for it or use its result.
		/// </summary>
		void PreparePlay(Action<IAudioSource> play)
		{
			IsCheckingPermissions = true;

			PermissionsManager.CheckPermission (Permissions.Music, result =>
			{
				IsCheckingPermissions = false;
			});

			// Focus is requested only when not already playing. If it is refused, nothing is
			// registered and play is never invoked.
			if (IsPlaying || RequestAudioFocus() == true)
			{
				RegisterRemoteClient();
				RegisterNoisyAudioStreamReceiver();

				ShowMusicPlayer();

				// Restores full volume in case an earlier duck in OnAudioFocusChange lowered it to
				// 0.2.
				Source.Volume = 1f;

				Source.NotNull ((s) => 
				{
					play.Dispatch (s);
				});
			}
		}

		/// <summary>
		/// Unlike the overloads, this one ignores calls while a permission check is pending. It is
		/// also the method posted for delayed auto-resume and called when focus is regained.
		/// </summary>
		public void Play()
		{
			if (IsCheckingPermissions)
				return;

			if (NetworkManager.IsOnline)
			{
				PreparePlay ((audioSource) => 
				{
					audioSource.Play ();
				});
			}
			else
			{
				DisplayOfflineMessage();
			}
		}

		public void Play(DWTrack track)
		{
			if (NetworkManager.IsOnline)
			{
				PreparePlay ((audioSource) => 
				{
					audioSource.Play (track);
				});
			}
			else
			{
				DisplayOfflineMessage();
			}
		}

		/// <summary>
		/// The source kind is switched first so that PreparePlay plays on it, or on Internal when
		/// the requested kind isn't registered.
		/// </summary>
		public void Play(DWTrack track, AudioSource audioSource)
		{
			AudioSource = audioSource;

			if (NetworkManager.IsOnline)
			{
				PreparePlay ((s) => 
				{
					s.Play (track);
				});
			}
			else
			{
				DisplayOfflineMessage();
			}
		}

		/// <summary>
		/// track is an index within the album; OnError passes album.IndexOf of the last active
		/// track.
		/// </summary>
		public void Play(DWAlbum album, int track = 0)
		{
			if (NetworkManager.IsOnline)
			{
				PreparePlay ((audioSource) => 
				{
					audioSource.Play (album, track);
				});
			}
			else
			{
				DisplayOfflineMessage();
			}
		}

		/// <summary>
		/// Uses _source directly so that pausing never creates a source.
		/// </summary>
		public void Pause()
		{
			if (_source != null)
			{
				_source.Pause();
			}
		}

		public void PlayOrPause()
		{
			// Allowed offline while already playing so that the user can still pause.
			if (NetworkManager.IsOnline || IsPlaying)
			{
				Source.NotNull((i) => 
				{
					i.PlayOrPause();
				});
			}
			else
			{
				DisplayOfflineMessage();
			}
		}

		/// <summary>
		/// On SDK 26 and above it first releases media buttons, the noisy receiver and audio focus.
		/// The source and player are then stopped and removed only if they already exist.
		/// </summary>
		public void Stop()
		{
			if ((int)Build.VERSION.SdkInt >= 26)
			{
				UnRegisterRemoteClient();
				UnRegisterNoisyAudioStreamReceiver();
				GiveUpAudioFocus();
			}

			if (_source != null)
			{
				_source.Stop();
			}

			if (_player != null)
			{
				_player.Remove();
			}
		}

		public void Previous()
		{
			if (NetworkManager.IsOnline)
			{
				Source.NotNull((i) =>
				{
					i.Previous();
				});
			}
			else
			{
				DisplayOfflineMessage();
			}
		}

		public void Next()
		{
			if (NetworkManager.IsOnline)
			{
				Source.NotNull((i) =>
				{
					i.Next();
				});
			}
			else
			{
				DisplayOfflineMessage();
			}
		}

		public void Seek(int position)
		{
			Source.NotNull((i) =>
			{
				i.Seek(position);
			});
		}

		/// <summary>
		/// Prefers the active album's artwork and otherwise uses the active track's.
		/// </summary>
		public void Share()
		{
			string image = ActiveAlbum != null && !ActiveAlbum.ArtworkUrl.IsNullOrEmpty()
				               ? ActiveAlbum.ArtworkUrl
				               : ActiveTrack.ArtworkUrl;

			AppData.Services.IShareService.Share(ShareMessage, image, null);
		}

		public void Buy()
		{
			// PurchaseUrl returns an empty string when neither the track nor the album has a link.
			UIManager.OpenUrl(PurchaseUrl);
		}

		public void Like()
		{
		}

		/// <summary>
		/// The native player is created once with a partial wake lock so the CPU keeps running with
		/// the screen off; later calls reset the existing player to idle for reuse.
		/// </summary>
		void RegisterMediaPlayer()
		{
			if (mediaPlayer == null)
			{
				mediaPlayer = new global::Android.Media.MediaPlayer();
				mediaPlayer.SetWakeMode(Context, WakeLockFlags.Partial);
			}
			else
			{
				mediaPlayer.Reset();
			}
		}

		/// <summary>
		/// Creates a media session whose OnPlay callback forwards to this service's Play through
		/// MediaSessionCallback.
		/// </summary>
		void AudioSux()
		{
			var mediaSession = new MediaSession(Context, "am.mediasession");
			var token = mediaSession.SessionToken;

			var mediaSessionCallback = new MediaSessionCallback();
			mediaSessionCallback.Play = Play;

			mediaSession.SetCallback(mediaSessionCallback);
		}

		RemoteControlClient _remoteControlClient;

		/// <summary>
		/// Registers only once, because the null check on _remoteControlClient turns repeated
		/// PreparePlay calls into no-ops. The broadcast intent targets RemoteControlReceiver so
		/// media button presses reach it. Any exception is swallowed, and playback then goes on
		/// without remote controls.
		/// </summary>
		void RegisterRemoteClient()
		{
			if ((int)Build.VERSION.SdkInt < 14)
				return;

			try
			{
				if (_remoteControlClient == null)
				{
					AudioManager.RegisterMediaButtonEventReceiver (RemoteControlReceiver);

					Intent mediaButtonIntent = new Intent (Intent.ActionMediaButton);
					mediaButtonIntent.SetComponent (RemoteControlReceiver);
					var mediaPendingIntent = global::Android.App.PendingIntent.GetBroadcast (Context, 0, mediaButtonIntent, 0);
					_remoteControlClient = new RemoteControlClient (mediaPendingIntent);
					// Declares which transport buttons the remote control client offers.
					_remoteControlClient.SetTransportControlFlags (RemoteControlFlags.Play | RemoteControlFlags.Pause | RemoteControlFlags.PlayPause | RemoteControlFlags.Stop |
					RemoteControlFlags.Next | RemoteControlFlags.Previous);
					AudioManager.RegisterRemoteControlClient (_remoteControlClient);
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Undoes RegisterRemoteClient and clears the field so that the next registration builds a
		/// fresh client.
		/// </summary>
		void UnRegisterRemoteClient()
		{
			if ((int)Build.VERSION.SdkInt < 14)
				return;

			try
			{
				if (_remoteControlClient != null)
				{
					AudioManager.UnregisterMediaButtonEventReceiver (RemoteControlReceiver);
					AudioManager.UnregisterRemoteControlClient (_remoteControlClient);
					_remoteControlClient.Dispose ();
					_remoteControlClient = null;
				}
			}
			catch
			{				
			}
		}

		/// <summary>
		/// Above SDK 26 it uses the prebuilt request; otherwise it uses the stream-based overload
		/// with this service as the listener. Only a Granted result counts as success.
		/// </summary>
		bool RequestAudioFocus()
		{
			AudioFocusRequest result;
			if ((int)Build.VERSION.SdkInt > 26)
			{
				result = audioManager.RequestAudioFocus(focusRequest);
			}
			else
			{
				result = AudioManager.RequestAudioFocus(this, Stream.Music, AudioFocus.Gain);
			}

			return AudioFocusRequest.Granted == result;
		}

		/// <summary>
		/// The focus flags are reset only when they showed focus and the abandon call also returned
		/// Granted.
		/// </summary>
		void GiveUpAudioFocus()
		{
			AudioFocusRequest result;
			if ((int)Build.VERSION.SdkInt > 26)
			{
				result = audioManager.AbandonAudioFocusRequest(focusRequest);
			}
			else
			{
				result = AudioManager.AbandonAudioFocus(this);
			}

			// if the focus status is currently focused, or we've got the app focus
			if (audioFocus == AudioFocusType.Focused || _hasAudioFocus)
			{
				// if we've been granted audio focus
				if (AudioFocusRequest.Granted == result)
				{
					audioFocus = AudioFocusType.NoFocusNoDuck;
					_hasAudioFocus = false;
				}
			}
		}

		/// <summary>
		/// The flag is set before registering so that repeated calls register only once.
		/// </summary>
		void RegisterNoisyAudioStreamReceiver()
		{
			if (!_noisyAudioReceiverRegistered)
			{
				// register
				_noisyAudioReceiverRegistered = true;

				Context.RegisterReceiver (NoisyAudioStreamReceiver, NoisyAudioStreamReceiver.IntentFilter);
			}
		}

		void UnRegisterNoisyAudioStreamReceiver()
		{
			if (_noisyAudioReceiverRegistered)
			{
				// unregister
				_noisyAudioReceiverRegistered = false;

				Context.NotDisposed ((c) =>
				{
					c.UnregisterReceiver (NoisyAudioStreamReceiver);
				});
			}
		}

		/// <summary>
		/// Asking for the kind already set returns without an event. The old source is released and
		/// unhooked before it is replaced. For an unregistered kind other than Internal, the
		/// recursive call switches to Internal and raises its own event, then this call still
		/// raises one with the original previous and requested kinds. If Internal itself is
		/// unregistered, it returns with no event.
		/// </summary>
		void SwitchAudioSource(AudioSource source)
		{
			if (_audioSource == source)
			{
				return;
			}

			AudioSource prevSource = _audioSource;
			_audioSource = source;

			if (_source != null)
			{
				UnwireAudioSourceInstance(_source);
			}

			if (source == AudioSource.None)
			{
				_source = null;
			}
			else if (!ServiceLocator.Default.IsTypeRegisteredAsSingleton(typeof(IAudioSource), source))
			{
				if (source != AudioSource.Internal)
				{
					SwitchAudioSource(AudioSource.Internal);
				}
				else
				{
					return;
				}
			}
			else
			{
				_source = ServiceLocator.Default.Resolve<IAudioSource>(source);
				WireAudioSourceInstance(_source);
			}

			AudioSourceChanged.Dispatch (this, () => 
			{ 
				return new CurrentAudioSourceChangedEventArgs(prevSource, source); 
			});
		}

		/// <summary>
		/// Initialize runs before the handlers are attached; UnwireAudioSourceInstance mirrors this
		/// with Release first.
		/// </summary>
		void WireAudioSourceInstance(IAudioSource source)
		{
			source.Initialize();
			source.TrackChanged += OnTrackChanged;
			source.AlbumChanged += OnAlbumChanged;
			source.CurrentPlaybackTimeChanged += OnCurrentPlaybackTimeChanged;
			source.StateChanged += OnStateChanged;
			source.Error += OnError;
		}

		void UnwireAudioSourceInstance(IAudioSource source)
		{
			if (source != null)
			{
				source.Release();
				source.TrackChanged -= OnTrackChanged;
				source.AlbumChanged -= OnAlbumChanged;
				source.CurrentPlaybackTimeChanged -= OnCurrentPlaybackTimeChanged;
				source.StateChanged -= OnStateChanged;
				source.Error -= OnError;
			}
		}

		/// <summary>
		/// A track takes precedence over the album, and the album branch runs only when no track is
		/// active. Reading this property can write album.iTunesUrl as a side effect.
		/// </summary>
		public string PurchaseUrl
		{
			get
			{
				if (ActiveTrack != null)
				{
					if (!string.IsNullOrEmpty(ActiveTrack.PurchaseUrl))
					{
						return ActiveTrack.PurchaseUrl;
					}

					if (!string.IsNullOrEmpty(ActiveTrack.iTunesUrl))
					{
						var url = ActiveTrack.iTunesUrl;
						// For a URL containing id123?i=456 the groups give album 123 and track
						// 456; without the i parameter the track group is empty, so the rebuilt
						// link ends with an empty i value.
						var regex = new Regex(@"id((?<albumid>[0-9]+))(\?i=(?<trackid>[0-9]+))?(&uo=(?<uo>[0-9]+))?", RegexOptions.Compiled);
						if (regex.IsMatch(url))
						{
							var match = regex.Match(url);
							string albumId;
							string trackId = string.Empty;
							albumId = match.Groups["albumid"].Value;
							trackId = match.Groups["trackid"].Value;
							return string.Format("http://itunes.apple.com/album/id{0}?i={1}", albumId, trackId);
						}
						else
						{
							// A URL that has no id followed by digits is returned unchanged.
							return ActiveTrack.iTunesUrl;
						}
					}
				}
				else if (ActiveAlbum != null)
				{
					var album = ActiveAlbum;
					// An ExternalId that starts with the itunes: prefix, in any case, overwrites
					// the album's iTunesUrl with a link built from the rest of the id before the
					// checks below.
					if (!album.ExternalId.IsNullOrEmpty() && album.ExternalId.ToLowerInvariant().StartsWith ("itunes:", StringComparison.OrdinalIgnoreCase))
					{
						album.iTunesUrl = string.Format ("http://itunes.apple.com/album/{0}", album.ExternalId.Replace ("itunes:", string.Empty));
					}

					if (!string.IsNullOrEmpty(album.PurchaseUrl))
					{
						return album.PurchaseUrl;
					}

					if (!string.IsNullOrEmpty(album.iTunesUrl))
					{
						return album.iTunesUrl;
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// These forwarders re-raise source events as this service's own, so subscribers keep
		/// receiving them across source switches.
		/// </summary>
		void OnTrackChanged(DWTrack track)
		{
			TrackChanged.Dispatch (track);
		}

		void OnAlbumChanged(DWAlbum album)
		{
			AlbumChanged.Dispatch (album);
		}

		void OnCurrentPlaybackTimeChanged(object sender, DurationChangedEventArgs e)
		{
			CurrentPlaybackTimeChanged.Dispatch (sender, () => e);
		}

		/// <summary>
		/// Locks are updated first for every state, then the progress bar, notification, remote
		/// control state and network listening per state. The event is re-raised last, after the
		/// notification has been refreshed. Loading and Released change only the locks and the
		/// progress bar.
		/// </summary>
		void OnStateChanged(object sender, AudioStateChangedEventArgs e)
		{
			UpdateLocks();

			if (e.State == AudioState.Loading)
			{
				ShowLoading();
			}
			else
			{
				HideLoading();
			}

			switch (e.State)
			{
			case AudioState.Playing:
				UpdateNotification();
				UpdateRemoteControlClient();
				UpdateMetadata();
				// Network changes are watched only while playing, so a network switch can pause
				// playback and maybe resume it.
				StartListeningForNetworkChanges();
				break;
			case AudioState.Paused:
				UpdateNotification();
				UpdateRemoteControlClient();
				StopListeningForNetworkChanges();
				break;
			case AudioState.Stopped:
				RemoveNotification();
				UpdateRemoteControlClient();
				StopListeningForNetworkChanges();
				break;
			case AudioState.Loading:
				break;
			case AudioState.Released:
				break;
			}

			StateChanged.Dispatch (sender, () => e);
		}
		
		/// <summary>
		/// Errors from a non-streaming source fall back to streaming: album and track are captured
		/// before stopping, the source is switched, and playback restarts at the track's album
		/// index, or with the lone track when there is no album. Errors from the streaming source
		/// are passed on and flagged on the remote control client.
		/// </summary>
		void OnError(object sender, EventArgs e)
		{
			Log.Info("Playback error => {0}", e == null ? "<unknown error>" : e.ToString());

			if (AudioSource != AudioSource.Streaming)
			{
				Toast.MakeText (Runtime.ApplicationInstance.CurrentActivity ?? global::Android.App.Application.Context, L.S ["Playback error: switching player"], ToastLength.Short);
				Log.Trace ("Internal playback error: Retry with streaming audio source");

				var album = ActiveAlbum;
				var track = ActiveTrack;

				Source.NotNull ((i) => 
				{
					i.Stop();
				});

				AudioSource = AudioSource.Streaming;

				if (album != null)
				{
					Play (album, track == null ? 0 : album.IndexOf (track));
				}
				else
				{
					Play (track);
				}
			}
			else
			{
				Error.Dispatch (sender, () => e);

				if (_remoteControlClient != null)
				{
					_remoteControlClient.SetPlaybackState (global::Android.Media.RemoteControlPlayState.Error);
				}
			}
		}

		/// <summary>
		/// Maps the current state to the remote control play state; Released leaves the last state
		/// in place.
		/// </summary>
		void UpdateRemoteControlClient()
		{
			if (_remoteControlClient == null)
			{
				return;
			}

			switch (State)
			{
			case AudioState.Loading:
				_remoteControlClient.SetPlaybackState (global::Android.Media.RemoteControlPlayState.Buffering);
				break;
			case AudioState.Playing:
				_remoteControlClient.SetPlaybackState (global::Android.Media.RemoteControlPlayState.Playing);
				break;
			case AudioState.Paused:
				_remoteControlClient.SetPlaybackState (global::Android.Media.RemoteControlPlayState.Paused);
				break;
			case AudioState.Stopped:
				_remoteControlClient.SetPlaybackState (global::Android.Media.RemoteControlPlayState.Stopped);
				break;
			case AudioState.Released:
				break;
			}
		}

		/// <summary>
		/// Needs _notificationData filled by UpdateNotification, so in the Playing case it runs
		/// after it, and it runs again when artwork finishes loading. EditMetadata(true) starts
		/// from empty, so any field not put here is cleared.
		/// </summary>
		void UpdateMetadata()
		{
			if ((int)Build.VERSION.SdkInt < 14)
				return;

			if (_notificationData == null || _remoteControlClient.IsDisposed())
			{
				return;
			}

			var metaData = _remoteControlClient.EditMetadata (true);

			if (!metaData.IsDisposed ())
			{
				_notificationData.Album.IfNotNullEmpty ((a) =>
				{
					metaData.PutString (MetadataKey.Album, a);
				});

				_notificationData.Track.IfNotNullEmpty ((t) =>
				{
					metaData.PutString (MetadataKey.Title, t);
				});

				_notificationData.Artist.IfNotNullEmpty ((a) =>
				{
					metaData.PutString (MetadataKey.Artist, a);
				});

				// The single artist value is also used for album artist and for author.
				_notificationData.Artist.IfNotNullEmpty ((a) =>
				{
					metaData.PutString (MetadataKey.AlbumArtist, a);
				});

				_notificationData.Artist.IfNotNullEmpty ((a) =>
				{
					metaData.PutString (MetadataKey.Author, a);
				});

				_notificationData.AlbumArt.NotDisposed ((bmp) =>
				{
					return metaData.PutBitmap (BitmapKey.EditorArtwork, bmp);
				});

				metaData.PutLong (MetadataKey.Duration, Duration);

				metaData.Apply ();
			}
		}

		/// <summary>
		/// Kept across updates so that the album art bitmap and its URL persist between refreshes;
		/// RemoveNotification clears it.
		/// </summary>
		PlayerNotification.NotificationData _notificationData;

		void UpdateNotification()
		{
			// With no active track there is nothing to show, so any existing notification is
			// removed.
			if (ActiveTrack == null)
			{
				RemoveNotification();
				return;
			}

			if (_notificationData == null)
			{
				_notificationData = new PlayerNotification.NotificationData();
			}

			_notificationData.With ((n) =>
			{
				// Runs first so that the art URL check happens on each refresh; it may start an
				// asynchronous load that calls back into this method.
				FetchAlbumArtBitmap (n);

				n.Album = ActiveAlbum?.Title ?? string.Empty;
				n.Artist = ActiveTrack.DWTitle.TextOne ?? ActiveTrack.Artists ?? string.Empty;
				n.Track = ActiveTrack.DWTitle.TextTwo ?? ActiveTrack.Title ?? string.Empty;
				// Duration is treated as milliseconds, so 185000 shows as 3:05.
				n.Duration = new TimeSpan (0,0,0,0,Duration);
				n.HasPrevious = PreviousTrack != null;
				n.HasNext = NextTrack != null;
				n.IsPlaying = IsPlaying; 
				// Position over duration, for example 30000 / 120000 = 0.25; a zero duration gives
				// NaN or infinity, since float division doesn't throw.
				n.Progress = CurrentPosition / (float)Duration;
			});

			PlayerNotification.Update (_notificationData);
		}

		/// <summary>
		/// The current bitmap is kept if the URL hasn't changed. Otherwise the old bitmap is
		/// destroyed and the new URL is recorded before loading, so a callback for an older URL
		/// fails the check inside the callback and does nothing.
		/// </summary>
		void FetchAlbumArtBitmap (PlayerNotification.NotificationData data)
		{
			var url = AlbumArtUrl;

			if (data.AlbumArt != null)
			{
				if (data.AlbumArtUrl == url)
				{
					return;
				}

				AndroidExtensions.Destroy (data.AlbumArt);
				data.AlbumArt = null;
				data.IsloadingAlbumArt = false;
			}

			data.AlbumArtUrl = url;

			if (url.IsNullOrEmpty())
			{
				return;
			}

			// Prevents a second load while one for the current URL is still pending.
			if (!data.IsloadingAlbumArt)
			{
				data.IsloadingAlbumArt = true;

				DrawableCache.LoadDrawable (null, url, (drawable) => 
				{
					if (data.AlbumArtUrl != url)
					{
						return;
					}

					var bmp = (drawable as BitmapDrawable).Bitmap;
					// A new, immutable copy of the drawable's bitmap is stored for the
					// notification.
					data.AlbumArt = bmp.Copy (bmp.GetConfig(), false);
					data.IsloadingAlbumArt = false;
					// Refreshing re-enters FetchAlbumArtBitmap, which now returns early because
					// the bitmap exists and the URL matches.
					UpdateNotification ();
					UpdateMetadata ();
				});
			}
		}

		void RemoveNotification()
		{
			PlayerNotification.Remove ();

			if (_notificationData != null)
			{
				// Dropping the data means the next UpdateNotification starts fresh and loads the
				// artwork again.
				_notificationData.UnwireEvents ();
				_notificationData = null;
			}
		}

		public bool IsMusicPlayerDisplayed
		{
			get 
			{ 
				return MusicPlayer.IsDisplayed; 
			}
		}

		public void ShowMusicPlayer()
		{
			MusicPlayer.Show();
		}

		/// <summary>
		/// When idle, hiding means a full Stop. While playing or loading it only hides the view,
		/// and only if the player already exists.
		/// </summary>
		public void HideMusicPlayer()
		{
			if (!IsPlaying && !IsLoading)
			{
				Stop();
			}
			else
			{
				_player.NotNull((p) => 
				{
					p.Hide();
				});
			}
		}

		void ShowLoading()
		{
			try
			{
				// Gets the action bar only when the current activity is a BaseActionBarActivity;
				// exceptions, such as there being no current activity, are logged and ignored.
				AMActionBar actionbar = Runtime.ApplicationInstance.CurrentActivity.Is<BaseActionBarActivity, AMActionBar>((a) => a.AMActionBar);
				if (!actionbar.IsDestroyed())
				{
					UIManager.Execute(() => actionbar.NotDestroyed((a) =>
					{
						a.ShowProgressBar();
					}));
				}
			}
			catch (System.Exception ex)
			{
				Log.Trace("Error displaying actionbar progress: {0}", ex.ToString());
			}
		}

		void HideLoading()
		{
			try
			{
				// Returns quietly when there is no application instance or its current activity is
				// disposed.
				if (Runtime.ApplicationInstance == null || Runtime.ApplicationInstance.CurrentActivity.IsDisposed())
				{
					return;
				}
				AMActionBar actionbar = Runtime.ApplicationInstance.CurrentActivity.Is<BaseActionBarActivity, AMActionBar>((a) => a.AMActionBar);
				if (!actionbar.IsDestroyed())
				{
					UIManager.Execute(() => actionbar.NotDestroyed((a) =>
					{
						a.HideProgressBar();
					}));
				}
			}
			catch (System.Exception ex)
			{
				Log.Trace("Error hiding actionbar progress: {0}", ex.ToString());
			}
		}

		/// <summary>
		/// Static, so the managers and locks are shared by every instance of the service.
		/// </summary>
		static WifiManager _wifiManager;
		static WifiManager.WifiLock _wifiLock;

		static PowerManager _powerManager;
		static PowerManager.WakeLock _wakeLock;

		void AquireWifiLock()
		{
			if (_wifiManager == null)
			{
				_wifiManager = (WifiManager)Context.GetSystemService (Context.WifiService);
			}

			if (_wifiLock == null)
			{
				_wifiLock = _wifiManager.CreateWifiLock (WifiMode.Full, "audio_service_wifi_lock");
				// With reference counting off, one Release frees the lock however many times
				// Acquire ran.
				_wifiLock.SetReferenceCounted (false);
			}

			if (!_wifiLock.IsHeld)
			{
				_wifiLock.Acquire ();
			}
		}

		/// <summary>
		/// Release also drops the lock so that the next acquire creates a new one.
		/// </summary>
		void ReleaseWifiLock()
		{
			if (_wifiLock == null)
			{
				return;
			}

			if (_wifiLock.IsHeld)
			{
				_wifiLock.Release ();
			}

			_wifiLock = null;
		}

		void AquireWakeLock()
		{
			if (_powerManager == null)
			{
				_powerManager = (PowerManager)Context.GetSystemService (Context.PowerService);
			}

			if (_wakeLock == null)
			{
				_wakeLock = _powerManager.NewWakeLock (WakeLockFlags.Partial, "audio_service_wake_lock");
				_wakeLock.SetReferenceCounted (false);
			}

			if (!_wakeLock.IsHeld)
			{
				_wakeLock.Acquire ();
			}
		}

		void ReleaseWakeLock()
		{
			if (_wakeLock == null)
			{
				return;
			}

			if (_wakeLock.IsHeld)
			{
				_wakeLock.Release ();
			}

			_wakeLock = null;
		}

		/// <summary>
		/// Both locks are held only in the Playing state; Loading, Paused and every other state
		/// release them.
		/// </summary>
		void UpdateLocks()
		{
			if (IsPlaying)
			{
				AquireWifiLock();
				AquireWakeLock();
			}
			else
			{
				ReleaseWifiLock();
				ReleaseWakeLock();
			}
		}

		/// <summary>
		/// Null without an active track. MediaRSS tracks get a multi-line message including the
		/// stream URL when there is one, the listed service types get one localized line, and any
		/// other type gives an empty string.
		/// </summary>
		public string ShareMessage 
		{
			get 
			{
				var track = ActiveTrack;

				if (track == null)
				{
					return null;
				}

				var sb = new System.Text.StringBuilder();

				switch (track.TrackType)
				{
					case DWTrack.DWTrackType.MediaRSS:
					{
						sb.AppendLine("Check out this podcast.");
						sb.AppendLine("Podcast: {0}", track.Title);
						if (!string.IsNullOrEmpty(track.StreamUrl))
						{
							sb.AppendLine("Find out more about this podcast here: {0}", track.StreamUrl);
						}
						
						sb.AppendFormat("Enjoy!");
						break;
					}
				
					case DWTrack.DWTrackType.SollevanCms:
					case DWTrack.DWTrackType.SoundCloud:
					case DWTrack.DWTrackType.iTunes:
					case DWTrack.DWTrackType.Beatport:
					{
						sb.AppendLine(string.Format(L.S ["I'm listening to the podcast {0} with the {1} app: {2}"], ActiveTrack.Title, AppData.MitaDex.DreamApp.Name, AppData.MitaDex.DownloadUrlForApp));
						break;
					}
				}

				return sb.ToString();
			}
		}

		/// <summary>
		/// The settings service is resolved per app id; it is null when there is no current app
		/// info.
		/// </summary>
		Pelvedor.Services.IApplicationSettingsService GetAppSettingsService()
		{
			ApplicationInfo appInfo = AppData.MitaDex.DreamApp;
			if (appInfo == null)
			{
				return null;
			}

			return ServiceLocator.Default.Resolve<Pelvedor.Services.IApplicationSettingsService>(appInfo.Id);
		}

		const string AutoResumeOnSwitchToCarrierNetworkSetting = "AutoResumeOnSwitchToCarrierNetwork";

		/// <summary>
		/// Null means the setting hasn't been loaded yet.
		/// </summary>
		bool? _autoResumeOnSwitchToCarrierNetwork;

		/// <summary>
		/// The getter loads the setting once. If there is no settings service it stays null,
		/// returns false and retries on the next read. The setter saves only when the value
		/// changes.
		/// </summary>
		internal bool AutoResumeOnSwitchToCarrierNetwork
		{
			get
			{
				// Lazy load the setting
				if (_autoResumeOnSwitchToCarrierNetwork == null)
				{
					Pelvedor.Services.IApplicationSettingsService appSettingsService = GetAppSettingsService();
					if (appSettingsService != null)
					{
						_autoResumeOnSwitchToCarrierNetwork = MitaDex.Global.DBBool(appSettingsService.LoadValue(AutoResumeOnSwitchToCarrierNetworkSetting, false));
					}
				}

				return _autoResumeOnSwitchToCarrierNetwork ?? false;
			}

			set
			{
				if (_autoResumeOnSwitchToCarrierNetwork != value)
				{
					_autoResumeOnSwitchToCarrierNetwork = value;

					Pelvedor.Services.IApplicationSettingsService appSettingsService = GetAppSettingsService();
					if (appSettingsService != null)
					{
						appSettingsService.SaveValue(AutoResumeOnSwitchToCarrierNetworkSetting, value);
					}
				}
			}
		}
		
		bool _listeningForNetworkChanges;

		/// <summary>
		/// The network type captured when listening starts, then updated on each change so that
		/// only real type switches are acted on.
		/// </summary>
		NetworkType _networkType;
		
		void StartListeningForNetworkChanges()
		{
			if (!_listeningForNetworkChanges)
			{
				_networkType = NetworkManager.Type;

				_listeningForNetworkChanges = true;
				NetworkManager.NetworkChanged += NetworkManager_NetworkChanged;
			}
		}
		
		void StopListeningForNetworkChanges()
		{
			if (_listeningForNetworkChanges)
			{
				_listeningForNetworkChanges = false;
				NetworkManager.NetworkChanged -= NetworkManager_NetworkChanged;
			}
		}

		/// <summary>
		/// Going offline stops playback; any other type change pauses. A switch to WiFi, or the
		/// saved opt-in, resumes after 1000 ms; otherwise the user is asked. For example, cellular
		/// to WiFi pauses and then resumes a second later, while WiFi to cellular without the
		/// setting shows the dialog. While a dialog is already open it only pauses.
		/// </summary>
		void NetworkManager_NetworkChanged(NetworkChangedEventArgs e)
		{
			NetworkType oldType = _networkType;
			_networkType = e.Type;

			if (oldType != e.Type)
			{
				if (!NetworkManager.IsOnline)
				{
					Stop();
				}
				else
				{
					Pause();

					if (NetworkManager.IsOnline && !_networkMessageDisplayed)
					{
						// If switch to wifi, resume automatically
						if (e.Type == NetworkType.WiFi || AutoResumeOnSwitchToCarrierNetwork)
						{
							UIManager.PostDelayed(Play, 1000);
						}
						else
						{
							DisplayNetworkMessage();
						}
					}
				}
			}
		}
		
		bool _networkMessageDisplayed;

		/// <summary>
		/// The flag is set before the dialog so that overlapping network changes don't stack
		/// dialogs, and either button clears it. Choosing Resume also saves the opt-in, so later
		/// carrier switches resume without asking.
		/// </summary>
		void DisplayNetworkMessage()
		{
			if (_networkMessageDisplayed)
			{
				return;
			}

			_networkMessageDisplayed = true;

			// Not good to show a dialog when the application is not visible
			FragmentActivity activity = Runtime.ApplicationInstance.CurrentActivity as FragmentActivity;
			// With no usable activity it resumes after 1000 ms, as for WiFi.
			if (activity.IsDisposed())
			{
				// Just resume automatically
				_networkMessageDisplayed = false;
				UIManager.PostDelayed(Play, 1000);
				return;
			}

			new global::Android.App.AlertDialog.Builder (activity)
				.SetTitle (L.S ["Network switch detected"])
				.SetMessage (L.S ["Resume audio playback?"])
				.SetPositiveButton ("Resume", ((s, a) =>
				{
					AutoResumeOnSwitchToCarrierNetwork = true;
					_networkMessageDisplayed = false;
					Play();
				}))
				.SetNegativeButton ("Cancel", ((s, a) =>
				{
					_networkMessageDisplayed = false;
					Stop();
				}))
				.SetCancelable (false)
				.Show ();
		}

		/// <summary>
		/// Logs and shows a short toast on the application context, so no activity is needed.
		/// </summary>
		void DisplayOfflineMessage()
		{
			Log.Debug("Offline, could not handle audio playback");
			Toast.MakeText (global::Android.App.Application.Context, L.S ["Offline, could not handle audio playback"], ToastLength.Short).Show ();
		}

		enum AudioFocusType
		{
			NoFocusNoDuck,
			NoFocusCanDuck,
			Focused
		};

		/// <summary>
		/// The previous focus change, used to restore volume after a duck when focus is regained.
		/// </summary>
		AudioFocus _prevFocus = AudioFocus.None;
		/// <summary>
		/// Whether audio was playing at the last transient loss, which decides whether a later Gain
		/// resumes.
		/// </summary>
		bool _wasPlaying;

		/// <summary>
		/// Gain resumes only if audio was playing at the transient loss, first restoring volume to
		/// 1 when the previous change was a duck. Permanent loss stops and forgets. Transient loss
		/// pauses. A duck lowers volume to 0.2 when supported and otherwise pauses. For example, a
		/// duck takes volume from 1.0 to 0.2, and the following Gain sets it back to 1 and calls
		/// Play.
		/// </summary>
		public void OnAudioFocusChange(AudioFocus change)
		{
			if (change == AudioFocus.Gain && _wasPlaying)
			{
				if (_prevFocus == AudioFocus.LossTransientCanDuck &&
				    SupportsVolume == true)
				{
					Volume = 1;
				}

				Play();
			}

			if (change == AudioFocus.Loss)
			{
				_wasPlaying = false;
				Stop();
			}

			if (change == AudioFocus.LossTransient)
			{
				_wasPlaying = IsPlaying;
				Pause();
			}

			if (change == AudioFocus.LossTransientCanDuck)
			{
				_wasPlaying = IsPlaying;

				if (SupportsVolume == true)
				{
					Volume = 0.2F;
				}
				else
				{
					Pause ();
				}
			}

			_prevFocus = change;
		}

		/// <summary>
		/// All steps share one try, so an exception skips the remaining steps and is only logged.
		/// When a source exists, the kind is reset to None and the next read of Source picks
		/// Internal again.
		/// </summary>
		public void Release()
		{
			try
			{
				UnRegisterNoisyAudioStreamReceiver();
				UnRegisterRemoteClient();
				UnwireAudioSourceInstance(_source);
				RemoveNotification();
				ReleaseWakeLock();
				ReleaseWifiLock();

				if (_source != null)
				{
					_source.Release();
					_source = null;
					_audioSource = AudioSource.None;
				}
			}
			catch (System.Exception ex)
			{
				Log.Info(ex);
			}
		}

		/// <summary>
		/// HideMusicPlayer may call Stop; its exceptions are logged so that Release still runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					HideMusicPlayer();
				}
				catch (System.Exception ex)
				{
					Log.Error(ex);
				}

				Release();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Forwards the session's play command to the Action assigned by AudioSux.
		/// </summary>
		class MediaSessionCallback : MediaSession.Callback
		{
			public Action Play { get; set; }

			public override void OnPlay()
			{
				Play.Dispatch();
			}
		}

		/// <summary>
		/// This callback and OnPrepared only log; playback state comes from the IAudioSource events
		/// instead.
		/// </summary>
		public void OnCompletion(global::Android.Media.MediaPlayer mp)
		{
			Log.InfoWithCategory("Media", "Native mediaplayer done playing");
		}

		public void OnPrepared(global::Android.Media.MediaPlayer mp)
		{
			Log.InfoWithCategory("Media", "Native mediaplayer prepared and ready to start");
		}
	}
}

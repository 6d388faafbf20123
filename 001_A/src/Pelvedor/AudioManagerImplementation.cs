/*
 * Coordinates app audio playback on Android. It delegates playback to one IAudioSource, chosen by
 * quality and resolved from IoCManager. Setting AudioQuality releases the old source, resolves and
 * subscribes to a new one, and raises CurrentAudioSourceChanged. Source events are re-raised from
 * this class. State changes also drive the wake and wifi locks, the action bar status, the remote
 * control client, and a network listener that pauses, stops or resumes playback. System audio
 * focus changes duck, pause or resume playback. Release undoes registrations, locks and the
 * source, and Dispose calls it.
 */
using A;
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net.Wifi;

using System.Text.RegularExpressions;
using Pelvedor.IoC;

using Pelvedor.Controls.AudioPlayback.Helpers;
using Pelvedor.Controls.ActionBar;
using Pelvedor.Controls;
using Pelvedor.Core;
using Pelvedor.Services;

namespace Pelvedor
{
	[ExportInterfaceLifestyle(typeof(IAudioManager), RegistrationType.Singleton, null)]
	internal sealed partial class AudioManagerImplementation : Java.Lang.Object, IAudioManager, IAudioSource, AudioManager.IOnAudioFocusChangeListener
	{
		/// <summary>
		/// Settings key for the auto-resume preference. IsAutoResumeOnSwitchToCarrierNetwork reads
		/// and writes it through the ISettingsStore from GetSettings.
		/// </summary>
		private const string AutoResumeKey = "AutoResumeOnSwitchToCarrierNetwork";

		#region events

		/// <summary>
		/// Raised by SetAudioQuality with the previous and new quality whenever the quality
		/// actually changes.
		/// </summary>
		public event EventHandler<CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;

		/// <summary>
		/// The events from here down are re-raised from the current source's events by the relay
		/// handlers further down this class.
		/// </summary>
		public event Action<Track> TrackChanged;

		public event Action<Album> AlbumChanged;

		public event EventHandler<DurationChangedEventArgs> DurationChanged;

		public event EventHandler<AudioStateChangedEventArgs> OnAudioStateChanged;

		public event EventHandler PositionChanged;

		#endregion

		private ComponentName _remoteControlReceiverName;

		private MusicIntentReceiver _musicIntentReceiver;
		private AudioQuality _audioQuality;
		private IAudioSource _currentAudioSource;
		private MsgHandler _messageHandler;
		private RemoteControlClient _remoteControlClient;
		private bool _musicIntentReceiverIsRegistered;

		/// <summary>
		/// Static, so the newest instance wins: the parameterless constructor disposes any earlier
		/// one.
		/// </summary>
		private static AudioManagerImplementation _instance;
		private PlayerNotification.NotificationData _notification;

		/// <summary>
		/// The lock fields are static, so they are shared across instances. Each lock is created
		/// lazily and made non-reference-counted, so a single Release frees it however many times
		/// it was acquired.
		/// </summary>
		private static WifiManager _wifiManager;
		private static WifiManager.WifiLock _wifiLock;

		private static PowerManager _powerManger;
		private static PowerManager.WakeLock _wakeLock;

		/// <summary>
		/// Guards the Reachability.DidChange subscription so the handler is attached at most once.
		/// </summary>
		private bool _receiverWithAutoResumeRegistered;
		/// <summary>
		/// True while the auto-resume dialog is on screen. It blocks a second dialog and the
		/// automatic resume in ItWasNetworkChanged.
		/// </summary>
		private bool _isConfirmationPending;
		/// <summary>
		/// Cached preference value, null until it has been read from settings at least once.
		/// </summary>
		private bool? _autoResume;
		/// <summary>
		/// Network type seen at the last check. ItWasNetworkChanged compares it with the new type
		/// so that only real switches act.
		/// </summary>
		private NetworkType _lastNetworkType;
		/// <summary>
		/// Previous focus change. A later Gain uses it to decide whether to restore the volume or
		/// resume playback.
		/// </summary>
		private AudioFocus _lastFocusChange;
		/// <summary>
		/// Whether audio was playing when a transient focus loss paused it.
		/// </summary>
		private bool _lastFocusState;

		#region singleton

		/// <summary>
		/// Constructor used by the Java bridge when wrapping an existing Java handle. Unlike the
		/// parameterless constructor, it leaves _instance untouched.
		/// </summary>
		public AudioManagerImplementation(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>
		/// Disposes the previous singleton before taking its place. Dispose may stop that
		/// instance's playback and releases its source and locks.
		/// </summary>
		public AudioManagerImplementation()
		{
			if (_instance != null)
			{
				_instance.Dispose();
				_instance = null;
			}

			_instance = this;
		}

		#endregion

		/// <summary>
		/// Reads the application context on each access rather than holding one.
		/// </summary>
		private Context _context
		{
			get { return Application.Context; }
		}

		/// <summary>
		/// Fetches the system audio service on every access. The as-cast yields null if the service
		/// is not an AudioManager.
		/// </summary>
		public AudioManager _audioManager
		{
			get { return _context.GetSystemService(global::Android.Content.Context.AudioService) as AudioManager; }
		}

		#region IAudioManager

		public AudioQuality AudioQuality
		{
			get
			{
				return _audioQuality;
			}
			set
			{
				SetAudioQuality(value);
			}
		}

		/// <summary>
		/// Lazily creates the source: the first access with no source sets the quality to Hight,
		/// which resolves one in SetAudioQuality. Most of the members below read through this
		/// property, so any of them can trigger that creation.
		/// </summary>
		public IAudioSource CurrentAudioSource
		{
			get
			{
				if (_currentAudioSource == null)
				{
					AudioQuality = AudioQuality.Hight;
				}

				return _currentAudioSource;
			}
		}

		public Album ActiveAlbum
		{
			get { return CurrentAudioSource.IfNotNull(x => x.ActiveAlbum); }
		}

		public Track ActiveTrack
		{
			get { return CurrentAudioSource.IfNotNull(x => x.ActiveTrack); }
		}

		/// <summary>
		/// Finds the entry in the active track's album whose TrackNr is one higher. For example,
		/// TrackNr 3 gives the first entry numbered 4. The result is null when there is no track,
		/// no album or no such entry.
		/// </summary>
		public Track NextTrack
		{
			get
			{
				if (ActiveTrack != null && ActiveTrack.Album != null)
				{
					return ActiveTrack.Album.FirstOrDefault(x => x.TrackNr == ActiveTrack.TrackNr + 1);
				}
				return null;
			}
		}

		/// <summary>
		/// Mirror of NextTrack using TrackNr minus one. For TrackNr 0 it searches for -1.
		/// </summary>
		public Track PreviousTrack
		{
			get
			{
				if (ActiveTrack != null && ActiveTrack.Album != null)
				{
					return ActiveTrack.Album.FirstOrDefault(x => x.TrackNr == ActiveTrack.TrackNr - 1);
				}
				return null;
			}
		}

		public int Duration
		{
			get { return CurrentAudioSource.IfNotNull(x => x.Duration); }
		}

		public int Position
		{
			get { return CurrentAudioSource.IfNotNull(x => x.Position); }
		}

		public float Volume
		{
			get { return CurrentAudioSource.IfNotNull(x => x.Volume); }
			set { CurrentAudioSource.IfNotNull(x => x.Volume = value); }
		}

		public bool CanChangeVolume
		{
			get { return CurrentAudioSource.IfNotNull(x => x.CanChangeVolume); }
		}

		/// <summary>
		/// Artwork fallback order: a non-empty album URL, then the track's own album URL (only when
		/// there is no active album), then the track URL, else null. For example, an active album
		/// with an empty URL plus a track with a URL yields the track URL, and the track's album is
		/// skipped.
		/// </summary>
		public string _activeArtworkUrl
		{
			get
			{
				var track = this.ActiveTrack;
				var album = this.ActiveAlbum;

				if (album != null)
				{
					if (!string.IsNullOrEmpty(album.ArtworkUrl))
					{
						return album.ArtworkUrl;
					}
				}
				if (track != null)
				{
					if(track.Album != null && album == null)
					{
						if (!string.IsNullOrEmpty(track.Album.ArtworkUrl))
						{
							return track.Album.ArtworkUrl;
						}
					}
					if (!string.IsNullOrEmpty(track.ArtworkUrl))
					{
						return track.ArtworkUrl;
					}
				}
				return null;
			}
		}

		public AudioState State
		{
			get { return CurrentAudioSource.IfNotNull(x => x.State); }
		}

		#endregion

		#region Pelvedor.AudioManager

		public bool IsPlaying
		{
			get { return State == AudioState.Playing; }
		}

		public bool IsLoading
		{
			get { return State == AudioState.Loading; }
		}

		public bool IsPaused
		{
			get { return State == AudioState.Paused; }
		}

		public bool IsStopped
		{
			get { return State == AudioState.Stoped; }
		}

		/// <summary>
		/// Built once from the class name of a freshly created RemoteControlReceiver, then reused
		/// for registering and unregistering media buttons.
		/// </summary>
		private ComponentName RemoteControlReceiverName
		{
			get
			{
				return _remoteControlReceiverName ?? (_remoteControlReceiverName = new ComponentName(_context,
					  new RemoteControlReceiver().Class.Name));
			}
		}

		private MusicIntentReceiver MusicIntent
		{
			get
			{
				if (_musicIntentReceiver == null)
				{
					_musicIntentReceiver = new MusicIntentReceiver();
				}
				return _musicIntentReceiver;
			}
		}

		/// <summary>
		/// Resolved from IoCManager on first use and kept afterwards.
		/// </summary>
		private MsgHandler _handler
		{
			get
			{
				if (_messageHandler == null)
				{
					_messageHandler = IoCManager.Instance.Resolve<MsgHandler>();
				}
				return _messageHandler;
			}
		}

		#endregion

		public void Initialize()
		{
		}

		/// <summary>
		/// Every Play overload checks Reachability.IsOnline first. When offline, the only effect is
		/// the warning toast from NotOnlineMessage.
		/// </summary>
		public void Play()
		{
			if (Reachability.IsOnline)
			{
				ExecuteOnAudioSource(x => x.Play());
				return;
			}

			NotOnlineMessage();
		}

		public void Play(Track track)
		{
			if (Reachability.IsOnline)
			{
				ExecuteOnAudioSource(x => x.Play(track));
				return;
			}

			NotOnlineMessage();
		}

		/// <summary>
		/// The quality is applied before the online check, so the source switches even when
		/// playback is then refused offline.
		/// </summary>
		public void Play(Track track, AudioQuality quality)
		{
			AudioQuality = quality;
			if (Reachability.IsOnline)
			{
				ExecuteOnAudioSource(x => x.Play(track));
				return;
			}

			NotOnlineMessage();
		}

		public void Play(Album album, int trackNr = 0)
		{
			if (Reachability.IsOnline)
			{
				ExecuteOnAudioSource(x => x.Play(album, trackNr));
				return;
			}

			NotOnlineMessage();
		}

		/// <summary>
		/// Uses the album artwork when the active album has a non-empty URL, otherwise the active
		/// track's artwork, along with the text from CurrentSharingText.
		/// </summary>
		public void ShareToSocialMedia()
		{
			var artworkUrl = ActiveAlbum != null && !ActiveAlbum.ArtworkUrl.IsNullOrEmpty()
				? ActiveAlbum.ArtworkUrl
				: ActiveTrack.ArtworkUrl;

			SharingService.Instance.Share(this.CurrentSharingText, artworkUrl, null);
		}

		/// <summary>
		/// Hands StoreUrl to UiHelper.TryBrowse with no context.
		/// </summary>
		public void Store()
		{
			var success = UiHelper.TryBrowse(this.StoreUrl, (Context)null, false, true, true, false, false, true, (string)null);
		}

		public void Prepare()
		{
		}

		/// <summary>
		/// Returns without doing anything below Ice Cream Sandwich. Registration happens only while
		/// _remoteControlClient is null, so repeated calls are no-ops. Media button broadcasts are
		/// aimed at RemoteControlReceiverName, and exceptions are only written to the console.
		/// </summary>
		private void RegisteraudioControls()
		{
			if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.IceCreamSandwich)
			{
				return;
			}

			try
			{
				if (_remoteControlClient == null)
				{
					_audioManager.RegisterMediaButtonEventReceiver(RemoteControlReceiverName);

					var mediaButtonIntent = new Intent(Intent.ActionMediaButton);

					var component = mediaButtonIntent.SetComponent(RemoteControlReceiverName);

					var mediaPendingIntent = PendingIntent.GetBroadcast(_context, 0, mediaButtonIntent, 0);

					_remoteControlClient = new RemoteControlClient(mediaPendingIntent);
					_remoteControlClient.SetTransportControlFlags(RemoteControlFlags.Play | RemoteControlFlags.PlayPause | RemoteControlFlags.Pause |
					  RemoteControlFlags.Stop | RemoteControlFlags.Previous | RemoteControlFlags.Next);

					_audioManager.RegisterRemoteControlClient(_remoteControlClient);
				}
			}

			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Inverse of RegisteraudioControls. Nulling the client afterwards lets a later
		/// registration build a new one, and lets updateTransportControlState skip work while none
		/// exists.
		/// </summary>
		private void UnRegisteraudioControls()
		{

			if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.IceCreamSandwich)
			{
				return;
			}

			try
			{
				if (_remoteControlClient != null)
				{
					_audioManager.UnregisterMediaButtonEventReceiver(RemoteControlReceiverName);
					_audioManager.UnregisterRemoteControlClient(_remoteControlClient);

					_remoteControlClient.Dispose();
					_remoteControlClient = null;
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Requests permanent focus on the music stream with this object as the listener, so
		/// OnAudioFocusChange receives later changes. Returns true only for Granted.
		/// </summary>
		private bool StartAQ()
		{
			return _audioManager.RequestAudioFocus(
			  this, Stream.Music, AudioFocus.Gain) == AudioFocusRequest.Granted;
		}

		private void StopAQ()
		{
			var result = _audioManager.AbandonAudioFocus(this);
		}

		/// <summary>
		/// The flag makes registration idempotent. It is set before RegisterReceiver, and
		/// UnregisterMusicIntentReceiver clears it before unregistering.
		/// </summary>
		private void RegisterMusicIntentReceiver()
		{
			if (!_musicIntentReceiverIsRegistered)
			{
				_musicIntentReceiverIsRegistered = true;
				var intent = _context.RegisterReceiver(MusicIntent, MusicIntentReceiver.Filter);
			}
		}

		private void UnregisterMusicIntentReceiver()
		{
			if (_musicIntentReceiverIsRegistered)
			{
				_musicIntentReceiverIsRegistered = false;
				_context.UnregisterReceiver(MusicIntent);
			}
		}

		/// <summary>
		/// Returns with no event when the quality is unchanged. Otherwise the old source is
		/// detached and released first. The default quality leaves no source. A quality with no
		/// exported IAudioSource falls back by recursing with Hight; that inner call raises its own
		/// event, after which this call raises one for the requested quality. If Hight itself is
		/// not exported, the method returns without an event.
		/// </summary>
		private void SetAudioQuality(AudioQuality quality)
		{
			if (_audioQuality == quality)
			{
				return;
			}

			var lastQuality = _audioQuality;
			_audioQuality = quality;

			// Release last
			if (_currentAudioSource != null)
			{
				UnlistenToAudioSource(_currentAudioSource);
			}

			// Create New
			if (quality == default(AudioQuality))
			{
				_currentAudioSource = null;
			}
			else if (!IoCManager.Instance.IsExportedType(typeof(IAudioSource), quality))
			{
				if (quality != AudioQuality.Hight)
				{
					SetAudioQuality(AudioQuality.Hight);
				}
				else
				{
					return;
				}
			}
			else
			{
				_currentAudioSource = IoCManager.Instance.Resolve<IAudioSource>(quality);
				ListenToAudioSource(_currentAudioSource);
			}

			CurrentAudioSourceChanged.IfNotNull(this, () => new CurrentAudioSourceChangedEventArgs(lastQuality, quality));
		}

		/// <summary>
		/// Initialize runs before the handlers are attached. UnlistenToAudioSource calls Release
		/// and then detaches the same handler methods, which must match these exactly to be
		/// removed.
		/// </summary>
		private void ListenToAudioSource(IAudioSource source)
		{
			source.Initialize();
			source.TrackChanged += ActiveTrackChanged;
			source.AlbumChanged += AlbumChange;
			source.DurationChanged += AudioDurationChanged;
			source.OnAudioStateChanged += AudioStateChanged;
			source.PositionChanged += audioPositionChanged;
		}

		private void UnlistenToAudioSource(IAudioSource source)
		{
			source.Release();
			source.TrackChanged -= ActiveTrackChanged;
			source.AlbumChanged -= AlbumChange;
			source.DurationChanged -= AudioDurationChanged;
			source.OnAudioStateChanged -= AudioStateChanged;
			source.PositionChanged -= audioPositionChanged;
		}

		/// <summary>
		/// The active track is preferred over the album, and a purchase URL over a store URL. A
		/// store URL matching the pattern, which requires a trailing track query, is rewritten to
		/// the itms scheme. For example, store 'us/' and id '123' give a path ending in
		/// 'us/album/123', with the name segment and track id dropped. A non-matching store URL is
		/// returned as is.
		/// </summary>
		public string StoreUrl
		{
			get
			{
				if (ActiveTrack != null)
				{
					if (!ActiveTrack.PurchaseUrl.IsNullOrEmpty())
					{
						return ActiveTrack.PurchaseUrl;
					}

					if (!ActiveTrack.iTunesUrl.IsNullOrEmpty())
					{
						var url = ActiveTrack.iTunesUrl;
						var pattern = new Regex(@"https://itunes.apple.com/(?<store>\w\w/)album/(?<loc>.+?)/id(?<id>\d+?)(\?i=(?<trackid>\d+))", RegexOptions.Compiled);
						if (pattern.IsMatch(url))
						{
							var match = pattern.Match(url);
							var store = match.Groups["store"].Value;
							string id = string.Empty;
							id = match.Groups["id"].Value;

							return string.Format("itms://itunes.apple.com/{0}album/{1}", store, id);
						}
						return ActiveTrack.iTunesUrl;
					}
				}
				else if (ActiveAlbum != null)
				{
					var album = ActiveAlbum;
					if (!album.ExternalId.IsNullOrEmpty())
					{
						// An ExternalId starting with 'ltu' (checked case-insensitively)
						// overwrites the album's stored store URL. For example, 'ltu42' becomes an
						// id of '42'. A purchase URL still takes precedence afterwards.
						if (album.ExternalId.ToLowerInvariant().StartsWith("ltu"))
						{
							album.iTunesUrl = string.Format("http://itunes.apple.com/album/id{0}", album.ExternalId.Replace("ltu", string.Empty));
						}
					}

					if (!album.PurchaseUrl.IsNullOrEmpty())
					{
						return album.PurchaseUrl;
					}

					if (!album.iTunesUrl.IsNullOrEmpty())
					{
						return album.iTunesUrl;
					}
				}

				// Empty string, not null, when nothing applies.
				return string.Empty;
			}
		}

		private void ActiveTrackChanged(Track obj)
		{
			TrackChanged.IfNotNull(x => x(obj));
		}

		private void AlbumChange(Album obj)
		{
			AlbumChanged.IfNotNull(x => x(obj));
		}

		private void AudioDurationChanged(object sender, DurationChangedEventArgs e)
		{
			DurationChanged.IfNotNull(sender, () => e);
		}

		/// <summary>
		/// Locks are updated first from the current State. The first switch then shows the action
		/// bar status only while loading and strips it back to the title otherwise. The second
		/// switch updates the notification, transport controls and network listener: Playing
		/// attaches the network listener, while Paused and Stoped detach it. The event is re-raised
		/// last with the source as sender.
		/// </summary>
		private void AudioStateChanged(object sender, AudioStateChangedEventArgs e)
		{
			this.AudioWakeLock();

			switch (e.State)
			{
				case AudioState.Loading:
					{
						showPlayerStatusNotification();
						break;
					}
				default:
					{
						removePlayerStatusNotification();
						break;
					}
			}

			switch (e.State)
			{
				case AudioState.Playing:
					{
						RefreshNotification();
						updateTransportControlState();
						updateNotification();
						AquireNetworkChaneListener();
						break;
					}
				case AudioState.Paused:
					{
						RefreshNotification();
						updateTransportControlState();
						DectectNetworkChaneListener();
						break;
					}
				case AudioState.Stoped:
					{
						ClearNotification();
						updateTransportControlState();
						DectectNetworkChaneListener();
						break;
					}
				case AudioState.Loading:
					break;
				case AudioState.Released:
					break;
			}

			OnAudioStateChanged.IfNotNull(sender, () => e);
		}

		/// <summary>
		/// Maps State onto the remote control client. Released and any other state leave the
		/// client's previous state unchanged.
		/// </summary>
		private void updateTransportControlState()
		{
			if (_remoteControlClient != null)
			{
				switch (State)
				{
					case AudioState.Loading:
						_remoteControlClient.SetPlaybackState(RemoteControlPlayState.Buffering);
						break;
					case AudioState.Playing:
						_remoteControlClient.SetPlaybackState(RemoteControlPlayState.Playing);
						break;
					case AudioState.Paused:
						_remoteControlClient.SetPlaybackState(RemoteControlPlayState.Paused);
						break;
					case AudioState.Stoped:
						_remoteControlClient.SetPlaybackState(RemoteControlPlayState.Stopped);
						break;
				}
			}
		}

		/// <summary>
		/// Only runs on Ice Cream Sandwich or later and only with both notification data and a
		/// client. EditMetadata(true) starts from empty metadata, so every field is rewritten on
		/// each call. The artist string goes into three keys, and Duration is written as the
		/// duration value.
		/// </summary>
		private void updateNotification()
		{
			if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.IceCreamSandwich)
			{
				return;
			}

			if (_notification == null || AndroidExtensions.IsNull(_remoteControlClient))
			{
				return;
			}

			var editor = _remoteControlClient.EditMetadata(true);

			if (!AndroidExtensions.IsNull(editor))
			{
				_notification.Album.IfNotNull(x => { editor.PutString(MetadataKey.Album, x); });
				_notification.Track.IfNotNull(x => { editor.PutString(MetadataKey.Title, x); });
				_notification.Artist.IfNotNull(x => { editor.PutString(MetadataKey.Artist, x); });
				_notification.Artist.IfNotNull(x => { editor.PutString(MetadataKey.Albumartist, x); });
				_notification.Artist.IfNotNull(x => { editor.PutString(MetadataKey.Author, x); });

				var artwork = AndroidExtensions.NotDisposed(_notification.AlbumArt, x => editor.PutBitmap(BitmapKey.Artwork, x));
				var durationEditor = editor.PutLong(MetadataKey.Duration, Duration);

				editor.Apply();
			}
		}

		/// <summary>
		/// Loads album art into the notification data for the current artwork URL. It does nothing
		/// when a bitmap is already loaded for that same URL; a stale bitmap is disposed first. The
		/// URL is recorded before loading so the callback can drop a result that arrives after the
		/// URL changed. The loaded bitmap is copied so the data owns its own bitmap.
		/// IsloadingAlbumArt prevents a second request while one is pending.
		/// </summary>
		private void updateNotification(PlayerNotification.NotificationData data)
		{
			var artworkUrl = _activeArtworkUrl;

			if (data.AlbumArt != null)
			{
				if (data.AlbumArtUrl == artworkUrl)
				{
					return;
				}

				AndroidExtensions.DisposeSafely(data.AlbumArt);
				data.AlbumArt = null;
				data.IsloadingAlbumArt = false;
			}

			data.AlbumArtUrl = artworkUrl;

			if (artworkUrl.IsNullOrEmpty())
			{
				return;
			}

			if (!data.IsloadingAlbumArt)
			{
				data.IsloadingAlbumArt = true;
				var request = ImageLoader.Load((View)null, artworkUrl, drawable =>
				{
					if (data.AlbumArtUrl != artworkUrl)
					{
						return;
					}

					var bitmap = (drawable as BitmapDrawable).Bitmap;
					data.AlbumArt = bitmap.Copy(bitmap.GetConfig(), false);
					data.IsloadingAlbumArt = false;

					RefreshNotification();
					updateNotification();
				}, (Action<string>)null, CacheMode.None, default(System.Drawing.Size));
			}
		}

		/// <summary>
		/// Metadata texts take precedence over the track's Artists and Title. Duration is treated
		/// as milliseconds. Progress is Position over Duration; for example, 30000 of 120000 gives
		/// 0.25, and a Duration of 0 yields NaN or infinity from float division rather than an
		/// exception.
		/// </summary>
		private void FillNotification(PlayerNotification.NotificationData data)
		{
			updateNotification(data);

			data.Album = ActiveAlbum == null ? string.Empty : ActiveAlbum.Title ?? string.Empty;
			data.Artist = ActiveTrack.Metadata.TextOne ?? ActiveTrack.Artists ?? string.Empty;
			data.Track = ActiveTrack.Metadata.TextTwo ?? ActiveTrack.Title ?? string.Empty;
			data.Duration = new TimeSpan(0, 0, 0, 0, Duration);
			data.HasPrevious = PreviousTrack != null;
			data.HasNext = NextTrack != null;
			data.IsPlaying = IsPlaying;
			data.Progress = (float)Position / (float)Duration;
		}

		/// <summary>
		/// Hides the notification before releasing and dropping its data.
		/// </summary>
		private void ClearNotification()
		{
			PlayerNotification.Hide();
			if (_notification != null)
			{
				ResourceHelper.Release(_notification, "");
				_notification = null;
			}
		}

		public bool IsNotificationVisible
		{
			get { return PlayerNotificationManager.IsDisplayed; }
		}

		public void HideNotification()
		{
			PlayerNotificationManager.Hide();
		}

		/// <summary>
		/// When neither playing nor loading, stops playback instead of showing the notification.
		/// </summary>
		public void ShowNotification()
		{
			if (IsPlaying == false && IsLoading == false)
			{
				Stop();
				return;
			}
			PlayerNotificationManager.Show();
		}

		/// <summary>
		/// Reaches the action bar through the current activity only when that activity implements
		/// IActionBarActivity. The refresh is posted to the UI thread and rechecks that the bar is
		/// not destroyed. Any exception is only logged.
		/// </summary>
		private void showPlayerStatusNotification()
		{
			try
			{
				var activity = ActivityTracker.Current.Activity;
				var action = ((object)activity).IfNotNull<IActionBarActivity, AMActionBar>(x => x.AMActionBar);

				if (!AndroidExtensions.IsNullOrDestroyed(action))
				{
					UiHelper.PostSynced(() => AndroidExtensions.NotDestroyed(action, x => x.Refresh()));
				}
			}
			catch (Exception ex)
			{
				var log = Logger.Debug("Could not refresh the player status: {0}", new object[] { ex.ToString() });
			}
		}

		/// <summary>
		/// Unlike the show method, this returns early when there is no tracked activity, then posts
		/// RemoveAllButTitle in the same way.
		/// </summary>
		private void removePlayerStatusNotification()
		{
			try
			{
				if (ActivityTracker.Current == null || AndroidExtensions.IsNull(ActivityTracker.Current.Activity))
				{
					return;
				}

				var activity = ActivityTracker.Current.Activity;
				var action = ((object)activity).IfNotNull<IActionBarActivity, AMActionBar>(x => x.AMActionBar);

				if (!AndroidExtensions.IsNullOrDestroyed(action))
				{
					UiHelper.PostSynced(() => AndroidExtensions.NotDestroyed(action, x => x.RemoveAllButTitle()));
				}
			}
			catch (Exception ex)
			{
				var log = Logger.Debug("Could not remove the player status: {0}", new object[] { ex.ToString() });
			}
		}

		#region wakelock

		/// <summary>
		/// Wakelock and wifilock stuff
		/// http://developer.android.com/reference/android/net/wifi/WifiManager.WifiLock.html
		/// http://developer.android.com/reference/android/os/PowerManager.WakeLock.html
		/// </summary>
		private void OnWifiLock()
		{
			// The manager is cached statically, and the lock is created once in Full mode and
			// reused until OffWifiLock nulls it.
			if (_wifiManager == null)
			{
				_wifiManager = (WifiManager)_context.GetSystemService(Context.WifiService);
			}

			if (_wifiLock == null)
			{
				_wifiLock = _wifiManager.CreateWifiLock(WifiMode.Full, "CalveViaWifi");
				_wifiLock.SetReferenceCounted(false);
			}

			var d = Logger.Debug("Acquiring wifi lock", new object[0]);

			// Acquiring only when not held keeps repeated Playing events from stacking
			// acquisitions.
			if (!_wifiLock.IsHeld)
			{
				_wifiLock.Acquire();
			}
		}

		private void OffWifiLock()
		{
			if (_wifiLock == null) return;

			var d = Logger.Debug("Releasing wifi lock", new object[0]);

			if (_wifiLock.IsHeld)
			{
				_wifiLock.Release();
			}

			// Dropping the lock means the next OnWifiLock creates a new one.
			_wifiLock = null;
		}

		/// <summary>
		/// Same pattern as OnWifiLock, using a partial wake lock that keeps the CPU running.
		/// </summary>
		private void OnWakeLock()
		{
			if (_powerManger == null)
			{
				_powerManger = (PowerManager)_context.GetSystemService(Context.PowerService);
			}

			if (_wakeLock == null)
			{
				_wakeLock = _powerManger.NewWakeLock(WakeLockFlags.Partial, "CalveViaWake");
				_wakeLock.SetReferenceCounted(false);
			}

			var d = Logger.Debug("Acquiring wake lock", new object[0]);

			if (!_wakeLock.IsHeld)
			{
				_wakeLock.Acquire();
			}
		}

		private void OffWakeLock()
		{
			if (_wakeLock == null) return;

			var d = Logger.Debug("Releasing wake lock", new object[0]);

			if (_wakeLock.IsHeld)
			{
				_wakeLock.Release();
			}

			_wakeLock = null;
		}

		/// <summary>
		/// Both locks are held only in the Playing state. Loading, Paused and every other state
		/// release both.
		/// </summary>
		private void AudioWakeLock()
		{
			if (IsPlaying)
			{
				OnWifiLock();
				OnWakeLock();
			}
			else
			{
				OffWifiLock();
				OffWakeLock();
			}
		}
		
		#endregion

		/// <summary>
		/// Returns null without a track. Regional, other, international and induction tracks use
		/// the localized message with the title and app details. Stream tracks get an English text
		/// with the station and, if present, the stream URL. Any other track type yields an empty
		/// string.
		/// </summary>
		public string CurrentSharingText
		{
			get
			{
				var track = ActiveTrack;
				if (track == null)
				{
					return null;
				}

				var sb = new StringBuilder();
				switch (track.TrackType)
				{
					case Track.TrackTypeOption.regional:
					case Track.TrackTypeOption.other:
					case Track.TrackTypeOption.international:
					case Track.TrackTypeOption.induction:
						{
							sb.AppendLine(string.Format(Localization.Texts["ap_sharing_message_tracks"], ActiveTrack.Title, MitaDex.Current.Name, MitaDex.MarketingUrl));
							break;
						}
					case Track.TrackTypeOption.stream:
						{
							var ll = sb.AppendLine("You Listen to");
							var fd = StringBuilderExtensions.AppendFormatted(sb, "Station: {0}. ", new object[] { track.Title });
							if (!string.IsNullOrEmpty(track.StreamUrl))
							{
								var dd = StringBuilderExtensions.AppendFormatted(sb, "On: {0}. ", new object[] { track.StreamUrl });
							}
							var lll = sb.AppendFormat("Broadcast via the Calvevia Radio App http://calvevia.example/.", new object[0]);

							break;
						}
				}

				return sb.ToString();
			}
		}

		/// <summary>
		/// The store is keyed by the current app info's Id. The result is null when there is no
		/// current app info.
		/// </summary>
		private ISettingsStore GetSettings()
		{
			var info = MitaDex.Current;
			if (info == null)
			{
				return null;
			}

			return IoCManager.Instance.Resolve<ISettingsStore>(info.Id);
		}

		internal bool IsAutoResumeOnSwitchToCarrierNetwork
		{
			get
			{
				// The value is read once and cached. Without a settings store the cache stays
				// unset, so this returns false and retries on the next read.
				if (!_autoResume.HasValue)
				{
					var settings = GetSettings();
					if (settings != null)
					{
						_autoResume = ValueConverter.ToBool(settings.GetValue(AutoResumeKey, false));
					}
				}
				return _autoResume.GetValueOrDefault();
			}
			set
			{
				// Writes only when the value changes. The cache is updated even if no settings
				// store is available to persist it.
				if (_autoResume != value)
				{
					_autoResume = value;
					var settings = GetSettings();
					if (settings != null)
					{
						settings.SetValue(AutoResumeKey, value);
					}
				}
			}
		}

		/// <summary>
		/// Ducking lowers the volume to 0.2 when possible, otherwise records whether audio was
		/// playing and pauses. A transient loss records and pauses, and a permanent loss stops. On
		/// Gain, the restore depends on the previous change: after ducking, it sets the volume back
		/// to 1 or resumes the source directly if it was playing; after a transient loss, it calls
		/// Play if it was playing; after anything else, it always calls Play.
		/// </summary>
		public void OnAudioFocusChange([GeneratedEnum] AudioFocus focusChange)
		{
			switch (focusChange)
			{
				case AudioFocus.LossTransientCanDuck:
					{
						if (CanChangeVolume)
						{
							Volume = 0.2F;
						}
						else
						{
							_lastFocusState = IsPlaying;
							Pause();
						}
						break;
					}
				case AudioFocus.LossTransient:
					{
						_lastFocusState = IsPlaying;
						Pause();
						break;
					}
				case AudioFocus.Loss:
					Stop();
					break;
				case AudioFocus.Gain:
					{
						switch (_lastFocusChange)
						{
							case AudioFocus.LossTransientCanDuck:
								{
									if (CanChangeVolume)
									{
										Volume = 1F;
									}
									else if (_lastFocusState)
									{
										CurrentAudioSource.Play();
									}
									break;
								}
							case AudioFocus.LossTransient:
								if (_lastFocusState)
								{
									Play();
								}
								break;
							default:
								Play();
								break;
						}
						break;
					}
			}

			// Recorded after the switch so that the next Gain sees the change that preceded it.
			_lastFocusChange = focusChange;
		}

		/// <summary>
		/// Tears down in order: receivers, remote controls, source subscriptions, notification,
		/// locks, and finally the source and quality fields. An exception in any step skips the
		/// rest and is only logged.
		/// </summary>
		public void Release()
		{
			try
			{
				var d = Logger.Debug("Releasing the audio manager", new object[0]);
				UnregisterMusicIntentReceiver();
				UnRegisteraudioControls();
				UnlistenToAudioSource(CurrentAudioSource);
				ClearNotification();
				OffWakeLock();
				OffWifiLock();
				CurrentAudioSource.Release();
				_currentAudioSource = null;
				_audioQuality = default(AudioQuality);
			}
			catch (Exception ex)
			{
				var e = Logger.Debug(ex);
			}
		}

		/// <summary>
		/// When disposing, ShowNotification either shows the notification or stops playback that is
		/// not active. Its failure is logged so Release still runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					ShowNotification();
				}
				catch (Exception exception)
				{
					var e = Logger.Error(exception);
				}
				Release();
			}

			base.Dispose(disposing);
		}

		#region Network SAFETY

		/// <summary>
		/// Records the current network type as the baseline before subscribing, so the first event
		/// compares against the type seen when playback started.
		/// </summary>
		private void AquireNetworkChaneListener()
		{
			if (_receiverWithAutoResumeRegistered)
				return;

			_lastNetworkType = Reachability.Type;
			_receiverWithAutoResumeRegistered = true;
			Reachability.DidChange += ItWasNetworkChanged;
		}

		private void DectectNetworkChaneListener()
		{
			if (!_receiverWithAutoResumeRegistered)
				return;

			_receiverWithAutoResumeRegistered = false;
			Reachability.DidChange -= ItWasNetworkChanged;
		}

		/// <summary>
		/// Acts only when the network type actually changes. Going offline stops playback.
		/// Otherwise playback pauses, then resumes after a second on Wi-Fi or when auto-resume is
		/// enabled, and asks the user in the other cases. For example, a switch from Wi-Fi to a
		/// carrier network with the preference off pauses and shows the dialog. While a dialog is
		/// pending, a change only pauses.
		/// </summary>
		private void ItWasNetworkChanged(ReachabilityArgs e)
		{
			var type = _lastNetworkType;
			_lastNetworkType = e.Type;

			if (type != e.Type)
			{
				if (!Reachability.IsOnline)
				{
					Stop();
					return;
				}

				Pause();

				if (Reachability.IsOnline && !_isConfirmationPending)
				{
					if (e.Type == NetworkType.WiFi || IsAutoResumeOnSwitchToCarrierNetwork)
					{
						UiHelper.PostDelayed(Play, 1000);
						return;
					}

					showConfirmationDialog();
				}
			}
		}

		#endregion

		#region message boxes

		private void showConfirmationDialog()
		{
			if (_isConfirmationPending)
			{
				return;
			}
			// The flag is set before the activity check, and cleared again when no activity can
			// show the dialog.
			_isConfirmationPending = true;

			// Needs a support FragmentActivity. Without one, the flag is cleared and playback
			// resumes after one second without asking.
			var activity = ActivityTracker.Current.Activity as global::Android.Support.V4.App.FragmentActivity;
			if (AndroidExtensions.IsNull(activity))
			{
				_isConfirmationPending = false;
				UiHelper.PostDelayed(Play, 1000);
				return;
			}

			// The dialog is not cancelable, so one of the two buttons is what clears the pending
			// flag.
			var dialog = new AlertDialog.Builder(activity)
			   .SetTitle(Localization.Texts["mesg_autoresume_dialog_title"])
			   .SetMessage(Localization.Texts["mesg_autoresume_dialog_meessage"])
			   .SetPositiveButton("mesg_autoresume_dialog_positive", OnAutoResumeAccepted)
			   .SetNegativeButton("Cancel", OnAutoResumeDeclined)
			   .SetCancelable(false)
			   .Show();
		}

		/// <summary>
		/// Declining clears the pending flag and stops playback.
		/// </summary>
		private void OnAutoResumeDeclined(object sender, DialogClickEventArgs e)
		{
			_isConfirmationPending = false;
			Stop();
		}

		/// <summary>
		/// Accepting saves the preference, so later carrier switches resume without asking, and
		/// then resumes playback.
		/// </summary>
		private void OnAutoResumeAccepted(object sender, DialogClickEventArgs e)
		{
			IsAutoResumeOnSwitchToCarrierNetwork = true;
			_isConfirmationPending = false;
			Play();
		}

		/// <summary>
		/// Logs a warning and shows a short toast with the localized text.
		/// </summary>
		private void NotOnlineMessage()
		{
			var m = Logger.Warn("mesg_network_couldNotSwitch", new object[0]);
			Toast.MakeText(Application.Context, Localization.Texts["mesg_network_couldNotSwitch"], ToastLength.Short).Show();
		}

		#endregion
	}
}

/*
 * Coordinates audio playback on Android: it picks a player for the current source, relays that
 * player's track, album, duration and state events, and reacts to state changes by updating locks,
 * the action bar, the notification and the lock-screen metadata. Every property read goes to the
 * current player through JZ, which builds a default player on first use. State changes drive side
 * effects in a fixed order: UpdateLocks runs first, then the action bar refresh, then the
 * per-state steps, and the Y event is raised last. Separately, it handles audio focus changes and
 * connection changes while playing, possibly pausing and resuming, and OZ or Dispose tears it all
 * down.
 */
using A;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pelvedor;
using Pelvedor.IoC;
using Android.Content;
using Android.Widget;
using System.Text.RegularExpressions;
using Android.App;
using Pelvedor.Services;
using Android.Media;
using Pelvedor.Controls.AudioPlayback.Helpers;
using Android.OS;
using Android.Net;
using Android.Net.Wifi;
using Android.Graphics.Drawables;
using Pelvedor.Controls.ActionBar;
using Android.Support.V7.App;

namespace A
{
	[AVB(typeof(FMC), RegistrationType.Singleton)]
	internal sealed partial class TMC : Java.Lang.Object, FMC, RQ, AudioManager.IOnAudioFocusChangeListener
	{
		/// <summary>
		/// Used when the runtime wraps an existing Java peer; unlike the parameterless constructor,
		/// it does not take over the static instance or subscribe to application state changes.
		/// </summary>
		public TMC(IntPtr referece, global::Android.Runtime.JniHandleOwnership transfer)
			: base(referece, transfer)
		{ }

		public TMC()
		{
			// Only one instance stays live: a newer one disposes the previous one, which also runs
			// its OZ teardown.
			if (instance != null)
			{
				instance.Dispose();
				instance = null;
			}

			instance = this;

			// Removing before adding keeps the handler attached once, even if the same instance
			// subscribes again.
			AMApplication.Y -= OnApplicationStateChanged;
			AMApplication.Y += OnApplicationStateChanged;
		}

		private const string AutoResumeOnSwitchToCarrierNetwork = "AutoResumeOnSwitchToCarrierNetwork";
		public event EventHandler<CurrentAudioSourceChangedEventArgs> MC;
		public event Action<XLB> C;
		public event Action<SLB> Z;
		public event EventHandler<DurationChangedEventArgs> H;
		public event EventHandler<AudioStateChangedEventArgs> Y;
		public event EventHandler O;
		private Context AppContext
		{
			get
			{
				return Android.App.Application.Context;
			}
		}
		public AudioManager AudioService
		{
			get { return AppContext.GetSystemService(KOZ.Z(112069)) as AudioManager; }
		}
		/// <summary>
		/// Holds the selected source. It is written only by SetCurrentSource, which also swaps
		/// currentPlayer to match it.
		/// </summary>
		private LRB currentSource;
		public LRB VZ
		{
			get
			{
				return currentSource;
			}
			set
			{
				SetCurrentSource(value);
			}
		}
		private RQ currentPlayer;
		public RQ JZ
		{
			get
			{
				// Lazily selects LRB.Z through the VZ setter, so the first read attaches a player
				// and raises MC.
				if (currentPlayer == null)
					VZ = LRB.Z;

				return currentPlayer;
			}
		}
		public SLB ActiveAlbum
		{
			get
			{
				return JZ.C(_ => _.ActiveAlbum);
			}
		}
		public XLB ActiveTrack
		{
			get
			{
				return JZ.C(_ => _.ActiveTrack);
			}
		}
		public XLB GZ
		{
			get
			{
				if (ActiveTrack == null || ActiveTrack.Album == null)
					return null;

				// Next track is the album entry whose TrackNr is one higher; for active track 3
				// this is the entry numbered 4, or null if the album has none.
				return ActiveTrack.Album.FirstOrDefault(_ => _.TrackNr == ((ActiveTrack.TrackNr) + 1));
			}
		}
		public XLB DZ
		{
			get
			{
				if (ActiveTrack == null || ActiveTrack.Album == null)
					return null;

				return ActiveTrack.Album.FirstOrDefault(_ => _.TrackNr == ((ActiveTrack.TrackNr) - 1));
			}
		}
		public int Duration
		{
			get { return JZ.C(_ => _.Duration); }
		}
		public int WB
		{
			get
			{
				return JZ.C(_ => _.WB);
			}
		}
		public float Volume
		{
			get
			{
				return JZ.C(_ => _.Volume);
			}
			set
			{
				JZ.C(_ => _.Volume = value);
			}
		}
		public bool RB
		{
			get
			{
				return JZ.C(_ => _.RB);
			}
		}
		/// <summary>
		/// Artwork priority: the active album's URL, then the track's own album only when no active
		/// album is set, then the track's URL, else null.
		/// </summary>
		public string IZ
		{
			get
			{
				var activeTrack = ActiveTrack;
				var activeAlbum = ActiveAlbum;

				if (activeAlbum != null)
				{
					if (!string.IsNullOrEmpty(activeAlbum.ArtworkUrl))
						return activeAlbum.ArtworkUrl;
				}

				if (activeTrack != null)
				{
					if (activeTrack.Album != null && activeAlbum == null)
					{
						if (!string.IsNullOrEmpty(activeTrack.Album.ArtworkUrl))
							return activeTrack.Album.ArtworkUrl;
					}

					if (!string.IsNullOrEmpty(activeTrack.ArtworkUrl))
						return activeTrack.ArtworkUrl;
				}

				return null;
			}
		}
		public Pelvedor.AudioState IB
		{
			get { return JZ.C(_ => _.IB); }
		}
		public bool LZ
		{
			get { return IB == AudioState.Playing; }
		}
		public bool WZ
		{
			get { return IB == AudioState.Loading; }
		}
		public bool RZ
		{
			get { return IB == AudioState.Paused; }
		}
		public bool FH
		{
			get { return IB == AudioState.Stopped; }
		}
		public void FZ()
		{
		}

		private ComponentName MediaButtonReceiver
		{
			get
			{
				if (mediaButtonReceiver == null)
				{
					var r = new RemoteControlReceiver();
					mediaButtonReceiver = new ComponentName(AppContext, ((Java.Lang.Object)r).Class.Name);
				}

				return mediaButtonReceiver;
			}
		}
		private ComponentName mediaButtonReceiver;
		private CYC AudioReceiver
		{
			get
			{
				if (audioReceiver == null)
					audioReceiver = new CYC();

				return audioReceiver;
			}
		}
		private CYC audioReceiver;
		private ST Notifier
		{
			get
			{
				if (notifier == null)
					notifier = FJB.ct_.R<ST>();

				return notifier;
			}
		}
		private ST notifier;

		/// <summary>
		/// Returns early while the notifier was never created; it checks the field, not the
		/// property, so no notifier gets built here. Repeats from the same sender are also ignored.
		/// </summary>
		private void OnApplicationStateChanged(object sender, EventArgs args)
		{
			if (notifier == null)
				return;

			if (lastSender == sender)
				return;

			lastSender = sender;

			switch (IB)
			{
				case AudioState.Stopped:
				case AudioState.Playing:
					Notifier.X();
					break;
				default:
					Notifier.J();
					break;
			}
		}
		public void CZ()
		{
			// Skipped while a permissions request is pending; OnPermissionsResult clears the flag.
			if (awaitingPermissions)
				return;

			if (LLC.IsOnline)
			{
				OH(_ => _.CZ());
			}
			else
				ShowOfflineMessage();
		}
		public void CZ(XLB track)
		{
			if (LLC.IsOnline)
			{
			   OH(_ => _.CZ(track));
			}
			else
				ShowOfflineMessage();
		}
		public void CZ(XLB track, LRB source)
		{
			// The source switches before the online check, so it changes even when offline and
			// nothing plays.
			VZ = source;

			if (LLC.IsOnline)
			{
				OH(_ => _.CZ(track));
			}
			else
				ShowOfflineMessage();
		}

		public void CZ(SLB album, int index = 0)
		{
			if (LLC.IsOnline)
			{
				OH(_ => _.CZ(album, index));
			}
			else
				ShowOfflineMessage();
		}
		public void PH()
		{
			string artwork;

			// Uses the track's artwork unless there is an active album whose ArtworkUrl passes the
			// H() test; the result is shared together with the AZ text.
			if (ActiveAlbum == null || ActiveAlbum.ArtworkUrl.H())
				artwork = ActiveTrack.ArtworkUrl;
			else
				artwork = ActiveAlbum.ArtworkUrl;

			ESB.OSB.W.Share(AZ, artwork, null);
		}
		public void YH()
		{
			JO.LC(BH, null, false, true, true, false, false, true);
		}
		public void MH()
		{
		}
		private Android.Media.RemoteControlClient remoteControlClient;
		private object lastSender;
		private bool awaitingPermissions;

		private void RegisterRemoteControl()
		{
			// Remote control clients need IceCreamSandwich or later; older systems skip
			// registration entirely.
			if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.IceCreamSandwich)
				return;

			try
			{
				// A non-null client means registration already happened, so repeat calls do
				// nothing.
				if (remoteControlClient != null)
					return;

				AudioService.RegisterMediaButtonEventReceiver(MediaButtonReceiver);

				var remoteControlResponder = new Intent(KOZ.Z(145237));
				var comp = remoteControlResponder.SetComponent(MediaButtonReceiver);

				// The broadcast PendingIntent targets MediaButtonReceiver, so lock-screen
				// transport buttons arrive there.
				var pending = PendingIntent.GetBroadcast(AppContext, 0, remoteControlResponder, 0);
				remoteControlClient = new RemoteControlClient(pending);
				remoteControlClient.SetTransportControlFlags(RemoteControlFlags.Play | RemoteControlFlags.Pause
					| RemoteControlFlags.Stop | RemoteControlFlags.PlayPause | RemoteControlFlags.Previous | RemoteControlFlags.Next);

				AudioService.RegisterRemoteControlClient(remoteControlClient);
			}
			catch (Exception e)
			{
				// Failures are only written to the console; the client stays null, so a later call
				// tries again.
				Console.WriteLine(e);
			}
		}
		private void UnregisterRemoteControl()
		{
			if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.IceCreamSandwich)
				return;

			try
			{
				if (remoteControlClient != null)
				{
					AudioService.UnregisterMediaButtonEventReceiver(MediaButtonReceiver);
					AudioService.UnregisterRemoteControlClient(remoteControlClient);
					remoteControlClient.Dispose();
					remoteControlClient = null;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
		private bool isAudioReceiverRegistered;
		private bool hasAudioFocus;
		private static TMC instance;

		private bool RequestAudioFocus()
		{
			var r = AudioService.RequestAudioFocus(this, Stream.Music, AudioFocus.Gain);
			// The grant result is recorded so AbandonAudioFocus only gives up focus that was
			// actually obtained.
			hasAudioFocus = r == AudioFocusRequest.Granted;

			return hasAudioFocus;
		}
		private void AbandonAudioFocus()
		{
			if (hasAudioFocus)
			{
				var r = AudioService.AbandonAudioFocus(this);
				hasAudioFocus = false;
			}
		}
		private void RegisterAudioReceiver()
		{
			if (!isAudioReceiverRegistered)
			{
				// The flag is set before RegisterReceiver, so a second call never registers the
				// receiver twice.
				isAudioReceiverRegistered = true;

				var r = AppContext.RegisterReceiver(AudioReceiver, CYC.C);
			}
		}
		private void UnregisterAudioReceiver()
		{
			if (isAudioReceiverRegistered)
			{
				isAudioReceiverRegistered = false;
				AppContext.NotDisposed(_ => _.UnregisterReceiver(AudioReceiver));
			}
		}
		private void SetCurrentSource(LRB source)
		{
			// Assigning the same source again does nothing and raises no MC.
			if (currentSource == source)
				return;

			var p = currentSource;

			currentSource = source;

			// The old player's handlers are removed before any replacement, so stale events stop
			// reaching this class.
			if (currentPlayer != null)
				DetachPlayer(currentPlayer);

			if (source == default(LRB))
				currentPlayer = null;
			else
			{
				// When FJB.ct_.X is false for the source, it falls back to LRB.Z. That nested call
				// raises MC (from the new source to LRB.Z) before this call raises its own MC
				// (from the old source to the new one). If LRB.Z itself fails the check, it
				// returns without raising MC.
				if (!FJB.ct_.X(typeof(RQ), source))
				{
					if (source != LRB.Z)
						SetCurrentSource(LRB.Z);
					else
						return;
				}
				else
				{
					currentPlayer = FJB.ct_.R<RQ>(source);
					AttachPlayer(currentPlayer);
				}
			}

			if (MC != null)
				MC(this, new CurrentAudioSourceChangedEventArgs(p, source));
		}

		private void AttachPlayer(RQ player)
		{
			// Calls FZ on the player before subscribing; DetachPlayer mirrors this with OZ and the
			// matching unsubscriptions.
			player.FZ();
			player.C += OnActiveTrackChanged;
			player.Z += OnActiveAlbumChanged;
			player.H += OnDurationChanged;
			player.Y += OnAudioStateChanged;
			player.O += GH;
		}
		private void DetachPlayer(RQ player)
		{
			if (player != null)
			{
				player.OZ();
				player.C -= OnActiveTrackChanged;
				player.Z -= OnActiveAlbumChanged;
				player.H -= OnDurationChanged;
				player.Y -= OnAudioStateChanged;
				player.O -= GH;
			}
		}


		/// <summary>
		/// Purchase link: the track's PurchaseUrl, then its iTunesUrl, rebuilt from two named regex
		/// groups when the pattern matches. Album data is consulted only when there is no active
		/// track, and an empty string means no link.
		/// </summary>
		public string BH
		{
			get
			{
				if (ActiveTrack != null)
				{
					if (!string.IsNullOrEmpty(ActiveTrack.PurchaseUrl))
						return ActiveTrack.PurchaseUrl;

					if (!string.IsNullOrEmpty(ActiveTrack.iTunesUrl))
					{
						var url = ActiveTrack.iTunesUrl;

						var r = new Regex(KOZ.Z(147786), RegexOptions.Compiled);
						if (r.IsMatch(url))
						{
							var m = r.Match(url);
							string itunesId;
							var shortCode = string.Empty;

							itunesId = m.Groups[KOZ.Z(147922)].Value;
							shortCode = m.Groups[KOZ.Z(147937)].Value;

							return string.Format(KOZ.Z(147952), itunesId, shortCode);
						}

						return ActiveTrack.iTunesUrl;
					}
				}
				else if (ActiveAlbum != null)
				{
					var album = ActiveAlbum;

					if (!string.IsNullOrEmpty(album.ExternalId))
					{
						// The prefix test lowercases ExternalId. On a match, a derived iTunesUrl
						// is written back to the album object, a side effect that lasts beyond
						// this getter.
						if (album.ExternalId.ToLowerInvariant().StartsWith(KOZ.Z(148035)))
						{
							album.iTunesUrl = string.Format(KOZ.Z(148050), album.ExternalId.Replace(KOZ.Z(148035), string.Empty));
						}
					}

					if (!string.IsNullOrEmpty(album.PurchaseUrl))
						return album.PurchaseUrl;

					if (!string.IsNullOrEmpty(album.iTunesUrl))
						return album.iTunesUrl;
				}

				return string.Empty;
			}
		}

		private void OnActiveTrackChanged(XLB track)
		{
			if (C != null)
				C(track);
		}
		private void OnActiveAlbumChanged(SLB album)
		{
			if (Z != null)
				Z(album);
		}
		private void OnDurationChanged(object sender, DurationChangedEventArgs args)
		{
			if (H != null)
				H(sender, args);
		}
		private void OnAudioStateChanged(object sender, AudioStateChangedEventArgs e)
		{
			// Locks follow the player's IB, so they are updated before any UI work.
			UpdateLocks();
			if (e.State == AudioState.Stopped)
			{
				RefreshActionBarStopped();
			}
			else
			{
				RefreshActionBarActive();
			}

			switch (e.State)
			{
				case AudioState.Playing:
					// Playing and Paused both call TH. Only Playing pushes metadata and watches
					// the network, which allows auto-resume after a connection change.
					TH();
					UpdatePlaybackState();
					UpdateMetadata();
					StartNetworkMonitoring();
					break;

				case AudioState.Paused:
					TH();
					UpdatePlaybackState();
					StopNetworkMonitoring();
					break;

				case AudioState.Stopped:
					// Stopped drops the notification data, so the next UpdateMetadata returns
					// early until new data exists.
					ReleaseNotification();
					UpdatePlaybackState();
					StopNetworkMonitoring();
					break;

				case AudioState.Loading:
					break;

				case AudioState.Released:
					break;
			}

			if (Y != null)
				Y(sender, e);
		}

		private void UpdatePlaybackState()
		{
			if (remoteControlClient == null)
				return;

			// Reads IB from the player rather than the event's state; Released leaves the
			// lock-screen state unchanged.
			switch (IB)
			{
				case AudioState.Loading:
					remoteControlClient.SetPlaybackState(RemoteControlPlayState.Buffering);
					break;
				case AudioState.Playing:
					remoteControlClient.SetPlaybackState(RemoteControlPlayState.Playing);
					break;
				case AudioState.Paused:
					remoteControlClient.SetPlaybackState(RemoteControlPlayState.Paused);
					break;
				case AudioState.Stopped:
					remoteControlClient.SetPlaybackState(RemoteControlPlayState.Stopped);
					break;
				case AudioState.Released:
					break;
			}
		}

		private void UpdateMetadata()
		{
			if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.IceCreamSandwich)
				return;

			if (notificationData == null)
				return;

			if (remoteControlClient.Q())
				return;

			var e = remoteControlClient.EditMetadata(true);
			if (!e.Q())
			{
				notificationData.Album.C(v => { e.PutString(MetadataKey.Album, v); });
				notificationData.Track.C(v => { e.PutString(MetadataKey.Title, v); });
				notificationData.Artist.C(v => { e.PutString(MetadataKey.Artist, v); });
				// The artist string is written under three keys: Artist, AlbumArtist and Author.
				notificationData.Artist.C(v => { e.PutString(MetadataKey.AlbumArtist, v); });
				notificationData.Artist.C(v => { e.PutString(MetadataKey.Author, v); });

				notificationData.AlbumArt.NotDisposed(v => e.PutBitmap(BitmapKey.Artwork, v));

				// Duration is in milliseconds, as the lock-screen duration key expects;
				// FillNotificationData reads it the same way when building its TimeSpan.
				e.PutLong(MetadataKey.Duration, Duration);
				e.Apply();
			}
		}

		private PlayerNotification.NotificationData notificationData;
		/// <summary>
		/// Art already loaded for the current IZ URL is kept. For a new URL, the old bitmap is
		/// passed to abc() and cleared before loading starts.
		/// </summary>
		private void LoadAlbumArt(PlayerNotification.NotificationData data)
		{
			var n = data;
			var artUrl = IZ;

			if (n.AlbumArt != null)
			{
				if (n.AlbumArtUrl == artUrl)
					return;

				n.AlbumArt.abc();
				n.AlbumArt = null;
				n.IsloadingAlbumArt = false;
			}

			n.AlbumArtUrl = artUrl;

			// The URL is recorded before this check, so a later call with the same URL does not
			// refetch.
			if (artUrl.H())
				return;

			if (!n.IsloadingAlbumArt)
			{
				n.IsloadingAlbumArt = true;

				var a = IHC.FC(null, artUrl, drawable =>
				{
					// Drops a late download when the URL changed while it was loading, so stale
					// art never replaces newer art.
					if (n.AlbumArtUrl != artUrl)
						return;

					var bitmap = (drawable as BitmapDrawable).Bitmap;
					// Stores a copy of the bitmap, so the notification owns pixels separate from
					// the loader's drawable. TH and UpdateMetadata then push the new art.
					n.AlbumArt = bitmap.Copy(bitmap.GetConfig(), false);
					n.IsloadingAlbumArt = false;

					TH();
					UpdateMetadata();
				});
			}
		}

		private void FillNotificationData(PlayerNotification.NotificationData data)
		{
			LoadAlbumArt(data);

			var n = data;
			n.Album = ActiveAlbum == null ? string.Empty : (ActiveAlbum.Title ?? string.Empty);
			// Requires a non-null ActiveTrack. Display texts from YC win over Artists and Title.
			n.Artist = ActiveTrack.YC.TextOne ?? (ActiveTrack.Artists ?? string.Empty);
			n.Track = ActiveTrack.YC.TextTwo ?? (ActiveTrack.Title ?? string.Empty);
			n.Duration = new TimeSpan(0, 0, 0, 0, Duration);
			n.HasPrevious = DZ != null;
			n.HasNext = GZ != null;
			n.IsPlaying = LZ;
			// Progress is the position as a fraction of length; for example, WB 30000 with
			// Duration 120000 gives 0.25. A Duration of 0 gives NaN or infinity rather than an
			// exception.
			n.Progress = WB / (float)Duration;
		}
		private void ReleaseNotification()
		{
			PlayerNotification.G();
			if (notificationData != null)
			{
				QDB.Q(notificationData, KOZ.Z(156485));
				notificationData = null;
			}
		}
		public bool CH
		{
			get { return Notifier.IsDisplayed; }
		}
		public void ZH()
		{
			Notifier.X();
		}

		private void RefreshActionBarStopped()
		{
			try
			{
				// The action bar is looked up from QM.AZ.D. Any exception is caught and passed to
				// PJB.BC with a tag.
				var bar = WZC.C<GFC, AMActionBar>(QM.AZ.D, _ => _.AMActionBar);
				if (bar.aax())
					return;

				JO.WC(() => bar.NotDestroyed(_ =>
				{
					_.FB();
				}));
			}
			catch (Exception e)
			{
				var l = PJB.BC(KOZ.Z(148373), e.ToString());
			}
		}

		private void RefreshActionBarActive()
		{
			try
			{
				// Returns when no current activity holder exists.
				if (QM.AZ == null || QM.AZ.D.Q())
					return;

				var bar = WZC.C<GFC, AMActionBar>(QM.AZ.D, _ => _.AMActionBar);
				if (bar.aax())
					return;

				JO.WC(() => bar.NotDestroyed(_ =>
				{
					_.CB();
				}));
			}
			catch (Exception e)
			{
				var l = PJB.BC(KOZ.Z(148454), e.ToString());
			}
		}

		private global::Android.Media.AudioFocus lastFocusChange;
		private void OnPermissionsResult(Pelvedor.PermissionsResult result)
		{
			awaitingPermissions = false;
		}
		/// <summary>
		/// Set on transient focus loss; on regaining focus it decides whether playback resumes.
		/// </summary>
		private bool wasPlayingBeforeFocusLoss;

		private void AcquireWifiLock()
		{
			if (wifiManager == null)
				wifiManager = (WifiManager)AppContext.GetSystemService(KOZ.Z(148527));

			if (wifiLock == null)
			{
				wifiLock = wifiManager.CreateWifiLock(WifiMode.Full, KOZ.Z(148536));
				// Not reference counted, so a single Release undoes any number of Acquire calls;
				// the IsHeld check avoids redundant acquires.
				wifiLock.SetReferenceCounted(false);
			}

			PJB.BC(KOZ.Z(148583));
			if (wifiLock.IsHeld == false)
			{
				wifiLock.Acquire();
			}
		}
		private void ReleaseWifiLock()
		{
			if (wifiLock == null)
				return;

			PJB.BC(KOZ.Z(148652));

			if (wifiLock.IsHeld == true)
			{
				wifiLock.Release();
			}

			// The lock is dropped after release, so the next acquire creates a fresh one, while
			// the manager is kept.
			wifiLock = null;
		}
		private void AcquireWakeLock()
		{
			if (powerManager == null)
				powerManager = (PowerManager)AppContext.GetSystemService(KOZ.Z(148721));

			if (wakeLock == null)
			{
				// A partial wake lock keeps the CPU running while the screen is off, so streaming
				// continues.
				wakeLock = powerManager.NewWakeLock(WakeLockFlags.Partial, KOZ.Z(148732));
				wakeLock.SetReferenceCounted(false);
			}

			PJB.BC(KOZ.Z(148779));
			if (wakeLock.IsHeld == false)
			{
				wakeLock.Acquire();
			}
		}
		private void ReleaseWakeLock()
		{
			if (wakeLock == null)
				return;

			PJB.BC(KOZ.Z(148848));

			if (wakeLock.IsHeld == true)
			{
				wakeLock.Release();
			}

			wakeLock = null;
		}
		/// <summary>
		/// Static, so the locks are shared across instances and survive a replaced instance.
		/// </summary>
		private static WifiManager wifiManager;
		private static WifiManager.WifiLock wifiLock;
		private static PowerManager powerManager;
		private static PowerManager.WakeLock wakeLock;
		private void UpdateLocks()
		{
			// Locks are held only while Playing; Loading, Paused and Stopped all release them.
			if (LZ)
			{
				AcquireWifiLock();
				AcquireWakeLock();
			}
			else
			{
				ReleaseWifiLock();
				ReleaseWakeLock();
			}
		}
		public string AZ
		{
			get
			{
				var track = ActiveTrack;
				if (track == null)
					return null;

				var b = new StringBuilder();

				// Share text depends on the track type. H lists title and optional stream URL;
				// four other types use a localized format; any other type yields an empty string,
				// and a null track yields null.
				switch (track.TrackType)
				{
					case XLB.ULB.H:
						b.AppendLine(KOZ.Z(148917));
						ZDB.C(b, KOZ.Z(148964), track.Title);
						if (!string.IsNullOrEmpty(track.StreamUrl))
							ZDB.C(b, KOZ.Z(148989), track.StreamUrl);
						b.AppendFormat(KOZ.Z(149074));
						break;

					case XLB.ULB.C:
					case XLB.ULB.Z:
					case XLB.ULB.Y:
					case XLB.ULB.O:
						b.AppendLine(string.Format(UGB.Y[KOZ.Z(149087)], ActiveTrack.Title, ESB.MitaDex.ZB.Name, ESB.MitaDex.ck_));
						break;
				}

				return b.ToString();
			}
		}
		private EWB GetSettings()
		{
			var a = ESB.MitaDex.ZB;
			if (a == null)
				return null;

			// Settings are resolved per ESB.MitaDex.ZB Id, giving null when ZB is missing.
			return FJB.ct_.R<EWB>(a.Id);
		}
		internal bool AutoResumeOnCarrierNetwork
		{
			get
			{
				// The cache stays unset while settings are unavailable, so later reads retry; an
				// unresolved value reads as false.
				if (!autoResumeOnCarrierNetwork.HasValue)
				{
					var d = GetSettings();
					if (d != null)
						autoResumeOnCarrierNetwork = PHB.U(d.V(KOZ.Z(149196), false));
				}

				return autoResumeOnCarrierNetwork.GetValueOrDefault();
			}
			set
			{
				// Writes happen only on change. The value is cached even when no settings object
				// exists to store it.
				if (autoResumeOnCarrierNetwork != value)
				{
					autoResumeOnCarrierNetwork = value;

					var d = GetSettings();
					if (d != null)
						d.CC(KOZ.Z(149196), value);
				}
			}
		}
		private bool? autoResumeOnCarrierNetwork;
		private JLC lastConnectionType;
		private void StartNetworkMonitoring()
		{
			if (isMonitoringNetwork)
				return;

			// The connection type is captured at start, so the first event compares against the
			// type seen when playback began.
			lastConnectionType = LLC.Type;

			isMonitoringNetwork = true;

			LLC.C += OnConnectionChanged;
		}

		private void StopNetworkMonitoring()
		{
			if (!isMonitoringNetwork)
				return;

			isMonitoringNetwork = false;

			LLC.C -= OnConnectionChanged;
		}

		private void OnConnectionChanged(ALC Response)
		{
			var l = lastConnectionType;
			lastConnectionType = Response.Type;

			// Events that repeat the previous connection type are ignored.
			if (l == Response.Type)
				return;

			if (!LLC.IsOnline)
			{
				YZ();
				return;
			}

			// After a real type change while online, ZZ runs first. Then, unless a prompt is open,
			// CZ runs after 1000 ms when the type is None or the user opted in; otherwise the user
			// is asked.
			ZZ();

			if (LLC.IsOnline)
			{
				if (!isAskingAutoResume)
				{
					if (Response.Type == JLC.None || AutoResumeOnCarrierNetwork)
					{
						JO.LC(CZ, 1000);
					}
					else
					{
						AskAutoResume();
					}
				}
			}
		}
		private bool isMonitoringNetwork;
		private void AskAutoResume()
		{
			if (isAskingAutoResume)
				return;

			isAskingAutoResume = true;

			var a = QM.AZ.D as Android.Support.V4.App.FragmentActivity;
			// Without a foreground FragmentActivity no dialog can be shown, so playback resumes
			// after one second and isAskingAutoResume is cleared so later changes can prompt.
			if (a.Q())
			{
				isAskingAutoResume = false;
				JO.LC(() =>
				{
					CZ();
				}, 1000);
				return;
			}
			else
			{
				// The dialog is not cancelable, so one of the two buttons always clears
				// isAskingAutoResume.
				var x = new Android.App.AlertDialog.Builder(a)
					.SetTitle(UGB.Y[KOZ.Z(149265)])
					.SetMessage(UGB.Y[KOZ.Z(149312)])
					.SetPositiveButton(KOZ.Z(149357), OnAutoResumeAccepted)
					.SetNegativeButton(KOZ.Z(110438), OnAutoResumeDeclined)
					.SetCancelable(false)
					.Show();
			}
		}

		private void OnAutoResumeDeclined(object sender, DialogClickEventArgs args)
		{
			isAskingAutoResume = false;
			YZ();
		}

		private void OnAutoResumeAccepted(object sender, DialogClickEventArgs args)
		{
			// Stores the opt-in, so later network switches resume without another prompt.
			AutoResumeOnCarrierNetwork = true;
			isAskingAutoResume = false;
			CZ();
		}
		private bool isAskingAutoResume;
		private void ShowOfflineMessage()
		{
			// One key serves both the PJB.FC call and the localized toast text.
			PJB.FC(KOZ.Z(149370));
			var t = Toast.MakeText(Android.App.Application.Context, UGB.Y[KOZ.Z(149370)], ToastLength.Short);
			t.Show();
		}
		public void OnAudioFocusChange(global::Android.Media.AudioFocus focusChange)
		{
			switch (focusChange)
			{
				case global::Android.Media.AudioFocus.LossTransientCanDuck:
					// When RB is true, ducking lowers the volume to 0.2 instead of calling ZZ;
					// otherwise the playing state is saved first.
					if (RB)
						Volume = 0.2f;
					else
					{
						wasPlayingBeforeFocusLoss = LZ;
						ZZ();
					}
					break;
				case global::Android.Media.AudioFocus.LossTransient:
					wasPlayingBeforeFocusLoss = LZ;
					ZZ();
					break;
				case global::Android.Media.AudioFocus.Loss:
					YZ();
					break;
				case global::Android.Media.AudioFocus.Gain:
					// What happens on Gain depends on the previous change. After ducking with RB,
					// volume returns to 1.0. After ducking without RB, the player's CZ is called
					// directly, bypassing the online and permission checks. After LossTransient,
					// playback resumes only if it was playing. In any other case, including after
					// a permanent Loss, CZ runs unconditionally.
					switch (lastFocusChange)
					{
						case global::Android.Media.AudioFocus.LossTransientCanDuck:
							if (RB)
								Volume = 1.0f;
							else if (wasPlayingBeforeFocusLoss)
								JZ.CZ();
							break;

						case global::Android.Media.AudioFocus.LossTransient:
							if (wasPlayingBeforeFocusLoss)
								CZ();
							break;

						default:
							CZ();
							break;
					}
					break;
			}

			// Recorded for every change, so the next Gain can tell which loss preceded it.
			lastFocusChange = focusChange;
		}

		public void OZ()
		{
			try
			{
				var l = PJB.BC(KOZ.Z(149451));

				// Teardown order: receivers and remote control first, then player handlers, then
				// the notification and locks, and finally the player itself. An exception stops
				// the remaining steps and is passed to PJB.BC.
				UnregisterAudioReceiver();
				UnregisterRemoteControl();
				DetachPlayer(currentPlayer);
				ReleaseNotification();
				ReleaseWakeLock();
				ReleaseWifiLock();

				if (currentPlayer != null)
				{
					currentPlayer.OZ();
					currentPlayer = null;
				}
			}
			catch (Exception e)
			{
				var l = PJB.BC(e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// A failure in HH is caught so that OZ and the base Dispose still run.
					HH();
				}
				catch (Exception e)
				{
					var l = PJB.W(e);
				}

				OZ();
			}

			base.Dispose(disposing);
		}
	}
}

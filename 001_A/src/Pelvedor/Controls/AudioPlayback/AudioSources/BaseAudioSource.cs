/*
 * Provides the shared part of an audio player. Subclasses supply the actual playback calls
 * (Initialize, Play, Start, Pause, Stop, Seek, position and volume), while the base keeps the
 * state, the active album and track, playlist stepping and the change events. State, track and
 * album changes raise their events only when the value differs. A timer started by
 * StartUpdateTimer polls the position every 250 ms and raises CurrentPlaybackTimeChanged when it
 * moves, and Release stops that timer before marking the source released. Once a playlist is
 * loaded, Next walks a parsed list of URLs instead of album track numbers.
 */
namespace Pelvedor.Controls.AudioPlayback.AudioSources {
    using System.Collections.Generic;
    using System.Linq;
    using System;

    internal abstract class BaseAudioSource : IAudioSource {
        protected PulseTimer _updateTimer;

        protected AudioState _state;

        /// <summary>
        /// Last position reported by UpdatePlaybackInfo, used to fire the time event only on
        /// change.
        /// </summary>
        protected int _position;

        protected string _playListUrl;

        protected List<string> _playList;

        /// <summary>
        /// Index into _playList of the entry being played; StartPlayList sets it to -1 so the first
        /// Next lands on 0.
        /// </summary>
        protected int _playListIdx;

        public abstract int CurrentPosition {
            get;
        }

        public abstract float Volume {
            get;
            set;
        }

        public abstract bool SupportsVolume {
            get;
        }

        public abstract void Initialize();

        public abstract void Play();

        public abstract void Play(DWTrack track);

        protected abstract void Start(string url, bool shouldRetry = true);

        public abstract void Pause();

        public abstract void Stop();

        public abstract void Seek(int position);

        public event Action<DWTrack> TrackChanged;

        public event Action<DWAlbum> AlbumChanged;

        public event EventHandler<DurationChangedEventArgs> CurrentPlaybackTimeChanged;

        public event EventHandler<AudioStateChangedEventArgs> StateChanged;

        public event EventHandler Error;

        protected void DispatchTrackChanged(DWTrack track) {
            this.TrackChanged.Dispatch(track);
        }

        protected void DispatchAlbumChanged(DWAlbum album) {
            this.AlbumChanged.Dispatch(album);
        }

        protected void DispatchCurrentPlaybackTimeChanged(DurationChangedEventArgs e = null) {
            this.CurrentPlaybackTimeChanged.Dispatch(this, () => e);
        }

        protected void DispatchStateChanged(AudioStateChangedEventArgs e = null) {
            this.StateChanged.Dispatch(this, () => e);
        }

        protected void DispatchError(EventArgs e = null) {
            this.Error.Dispatch(this, () => e);
        }

        public virtual AudioState State {
            get { return this._state; }
            protected set {
                if (this._state == value)
                    return;

                var old = this._state;
                this._state = value;

                // Raised only on real changes, carrying the new state and the one it replaced.
                this.StateChanged.Dispatch(this, () => new AudioStateChangedEventArgs(value, old));
            }
        }

        public virtual DWAlbum ActiveAlbum {
            get;
            protected set;
        }

        public virtual DWTrack ActiveTrack {
            get;
            protected set;
        }

        public virtual DWTrack NextTrack {
            get {
                if (this.ActiveTrack == null || this.ActiveTrack.Album == null)
                    return null;

                // Looks up by track number, not list position: with TrackNr 3 active it returns
                // the album's TrackNr 4, or null if the album has none.
                return this.ActiveTrack.Album.FirstOrDefault(t => t.TrackNr == this.ActiveTrack.TrackNr + 1);
            }
        }

        public virtual DWTrack PreviousTrack {
            get {
                if (this.ActiveTrack == null || this.ActiveTrack.Album == null)
                    return null;

                return this.ActiveTrack.Album.FirstOrDefault(t => t.TrackNr == this.ActiveTrack.TrackNr - 1);
            }
        }

        public virtual int Duration {
            get;
            protected set;
        }

        public virtual void Play(DWAlbum album, int track = 0) {
            // Setting the album first means that, if the subclass's Play goes through
            // SetActiveTrack, a track from this album finds ActiveAlbum already matching, so
            // AlbumChanged is not raised a second time.
            this.SetActiveAlbum(album);
            this.Play(album.GetOrDefault(track));
        }

        public virtual void PlayOrPause() {
            try {
                if (this.State == AudioState.Playing)
                    this.Pause();
                else
                    this.Play();
            }
            catch (Java.Lang.IllegalStateException) {
                // occasionally called on media players which are no longer valid, ignore this fact as a new player will have been created by the time this issue is run
            }
            catch (Exception ex) {
                // Any other failure is only logged with the concrete source type and its state,
                // not rethrown to the caller.
                ex.Debug("Warning: {0} failed (State: {1})".F(this.GetType().Name, this.State));
            }
        }

        public virtual void Next() {
            // Without a playlist, Next steps to the album's next track number and pauses when
            // there is none.
            if (this._playList == null) {
                var next = this.NextTrack;
                if (next != null) {
                    this.Play(next);
                    return;
                }

                this.Pause();
                return;
            }

            if (this._playListIdx < this._playList.Count - 1) {
                // Pre-increment moves to the following entry before starting it; after the last
                // entry, Next pauses instead.
                this.Start(this._playList[++this._playListIdx]);
                return;
            }

            this.Pause();
        }

        public virtual void Previous() {
            var previousTrack = this.PreviousTrack;
            if (previousTrack != null) {
                this.Play(previousTrack);
                return;
            }

            this.Pause();
        }

        public virtual void ResetPlayList() {
            this._playList = null;
            this._playListUrl = null;
            this._playListIdx = 0;
        }

        protected bool IsPlaylist(string url) {
            // Matches the substring anywhere in the URL, so 'stream.m3u8' or any URL containing
            // 'pls' also counts as a playlist.
            return url.Contains("m3u") || url.Contains("pls");
        }

        protected void StartPlayList(string url) {
            this._playListUrl = url;
            this._playListIdx = -1;
            // Next then starts entry 0, because of the -1 index set above.
            this._playList = AudioLibraryParser.Parse(url);
            this.Next();
        }

        protected virtual void SetActiveTrack(DWTrack track) {
            if (track == null)
                return;

            if (this.ActiveTrack != track) {
                // Analytics records a stop for the outgoing track before the start for the new
                // one.
                if (this.ActiveTrack != null)
                    Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ListenMusicStop, extra: "Track title: " + this.ActiveTrack.Title + ", External ID: " + this.ActiveTrack.ExternalId);

                if (track != null)
                    Analytics.Mark(Analytics.ActionGroups.InApp, Analytics.Actions.ListenMusicStart, extra: "Track title: " + track.Title + ", External ID: " + track.ExternalId);

                this.ActiveTrack = track;
                // Switching to a track from another album also switches and announces the album,
                // before TrackChanged fires.
                if (this.ActiveAlbum != this.ActiveTrack.Album)
                    this.SetActiveAlbum(this.ActiveTrack.Album);

                this.TrackChanged.Dispatch(this.ActiveTrack);
            }
        }

        protected virtual void SetActiveAlbum(DWAlbum album) {
            if (this.ActiveAlbum != album) {
                this.ActiveAlbum = album;

                this.AlbumChanged.Dispatch(this.ActiveAlbum);
            }
        }

        protected virtual void UpdatePlaybackInfo() {
            int oldPos;

            try {
                var newPos = this.CurrentPosition;
                if (this._position != newPos) {
                    // oldPos is captured before the overwrite so the event can carry both
                    // positions.
                    oldPos = this._position;
                    this._position = newPos;
                    this.CurrentPlaybackTimeChanged.Dispatch(this, () => new DurationChangedEventArgs(this._position, oldPos));
                }
            } catch (Java.Lang.IllegalStateException) {
                // occasionally called on media players which are no longer valid, ignore this fact as a new player will have been created by the time this issue is run
            }
        }

        protected virtual void StartUpdateTimer() {
            if (this._updateTimer == null)
                this._updateTimer = PulseTimerManager.CreateRepeatingTimer(250, this.UpdatePlaybackInfo);
        }

        protected virtual void StopUpdateTimer() {
            if (this._updateTimer != null) {
                this._updateTimer.Dispose();
                this._updateTimer = null;
            }
        }

        public virtual void Release() {
            this.StopUpdateTimer();
            // The timer stops first, so no position events follow the Released state change.
            this.State = AudioState.Released;
        }

        protected virtual DWTrack FindCurrentTrack(double offset) {
            // Picks the track whose non-negative Offset is the largest one not past offset: with
            // offsets 0, 120 and 300, an offset of 200 gives the track at 120. Returns null when
            // there is no active album or no match.
            return this.ActiveAlbum?.Where(track => track.Offset >= 0 && track.Offset <= offset).OrderByDescending(track => track.Offset).FirstOrDefault();
        }
    }
}

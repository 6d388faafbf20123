/*
 * Inflates the default_music_player layout and fills the view properties by layout ID. It exposes
 * the player's state as setters that push values into those views, and turns view clicks and user
 * seek-bar drags into the skin's events. Nearly every view access goes through NotDestroyed, and
 * the getters return the lambda's result through it. Play/pause state lives in _playing: a click
 * flips it, refreshes the icon, and then raises OnPlay or OnPause. Dispose detaches the view
 * handlers before destroying the inflated view. Subclasses restyle the views after this
 * constructor has run.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Pelvedor.UI;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Pelvedor.Controls.AudioPlayback
{
    class DefaultMusicPlayerSkin : IMusicPlayerSkin, IDisposable
    {
        #region Fields

        /// <summary>
        /// _playing selects the play/pause icon. _loading is only stored and read back.
        /// </summary>
        bool _playing;
        bool _loading;
        /// <summary>
        /// Each property carrying an AMLayoutID attribute names a view ID in the inflated layout.
        /// The constructor passes this object to BindLayoutAttributes right after inflating, and
        /// the rest of the class relies on these properties from then on.
        /// </summary>
        [AMLayoutID(Resource.Id.btnClose)]
        protected ImageButton btnClose { get; set; }

        [AMLayoutID(Resource.Id.btnShow)]
        protected ImageButton btnShow { get; set; }

        [AMLayoutID(Resource.Id.btnPrevious)]
        protected ImageButton btnPrevious { get; set; }

        [AMLayoutID(Resource.Id.btnNext)]
        protected ImageButton btnNext { get; set; }

        [AMLayoutID(Resource.Id.btnPlayPause)]
        protected ImageButton btnPlayPause { get; set; }

        #region Cover Art

        [AMLayoutID(Resource.Id.player_background)]
        protected DWImageView imgPlayerBackground { get; set; }

        [AMLayoutID(Resource.Id.playerCover)]
        protected DWImageView imgAlbumArt { get; set; }

        #endregion

        [AMLayoutID(Resource.Id.tvTrackCount)]
        protected TextView tvTrackCount { get; set; }

        [AMLayoutID(Resource.Id.skbScrubber)]
        protected SeekBar skbScrubber { get; set; }

        [AMLayoutID(Resource.Id.tvCurrentPosition)]
        protected TextView tvCurrentPosition { get; set; }

        [AMLayoutID(Resource.Id.tvDuration)]
        protected TextView tvDuration { get; set; }

        [AMLayoutID(Resource.Id.tvTrackTitle)]
        protected TextView tvTrackTitle { get; set; }

        [AMLayoutID(Resource.Id.tvTrackSubTitle)]
        protected TextView tvTrackSubTitle { get; set; }

        [AMLayoutID(Resource.Id.tvTrackArtist)]
        protected TextView tvTrackArtist { get; set; }

        [AMLayoutID(Resource.Id.btnShare)]
        protected DWButton btnShare { get; set; }

        [AMLayoutID(Resource.Id.btnBuy)]
        protected DWButton btnBuy { get; set; }

        [AMLayoutID(Resource.Id.btnLike)]
        protected DWButton btnLike { get; set; }

        [AMLayoutID(Resource.Id.cntRoot)]
        protected RelativeLayout cntRoot { get; set; }

        /// <summary>
        /// These are the default icons, which a subclass may replace or set to null.
        /// UpdatePlayPauseIcon copes with either one being null.
        /// </summary>
        protected Drawable playDrawable = ImageHandler.GetResourceDrawable(2131165362);
        protected Drawable pauseDrawable = ImageHandler.GetResourceDrawable(2131165360);

        #endregion

        #region Events

        public event Action OnPrevious;
        public event Action OnNext;
        public event Action OnPlay;
        public event Action OnPause;
        public event Action OnClose;
        public event Action OnShow;
        /// <summary>
        /// OnSeek carries the scrubber position as a fraction, read back through Seek.
        /// </summary>
        public event Action<float> OnSeek;
        public event Action OnShare;
        public event Action OnBuy;
        public event Action OnLike;

        #endregion

        #region Interface Implementations

        public View View { get; private set; }
        public ImageButton ShowButton
        {
            get { return this.btnShow; }
        }
        
        public bool IsPlaying
        {
            get { return this._playing; }
            set
            {
                // The setter always refreshes the icon, even when the value is unchanged.
                this._playing = value;
                this.UpdatePlayPauseIcon();
            }
        }
        public bool IsLoading
        {
            get { return this._loading; }
            set
            {
                this._loading = value;
                // While loading, the button shows the play icon, is disabled and is dimmed to 0.5.
                // Clearing the flag only re-enables it at full opacity; the icon stays as play
                // until IsPlaying is set again.
                btnPlayPause.NotDestroyed(b =>
                {
                    if (value == true)
                    {
                        b.SetImageDrawable(playDrawable);
                        b.RefreshDrawableState();
                    }
                    b.Enabled = !value;
                    b.Set_Alpha(value == true ? 0.5f : 1f);
                });
            }
            
                
        }

        public bool PlayEnabled
        {
            get { return this.btnPlayPause.NotDestroyed(b => b.Enabled); }
            // EnableControl both toggles Enabled and dims a disabled control to 0.5 alpha.
            set { this.EnableControl(this.btnPlayPause, value); }
        }
        public bool PreviousEnabled
        {
            get { return this.btnPrevious.NotDestroyed(b => b.Enabled); }
            set { this.EnableControl(this.btnPrevious, value); }
        }
        public bool NextEnabled
        {
            get { return this.btnNext.NotDestroyed(b => b.Enabled); }
            set { this.EnableControl(this.btnNext, value); }
        }
        public bool ShareEnabled
        {
            // For Share, Buy and Like, "enabled" means visible; the buttons' Enabled flag is not
            // touched.
            get { return this.btnShare.NotDestroyed(b => b.Visibility == ViewStates.Visible); }
            set { this.btnShare.NotDestroyed(b => b.SetVisible(value));}
        }

        public bool BuyEnabled
        {
            get { return this.btnBuy.NotDestroyed(b => b.Visibility == ViewStates.Visible); }
            set { this.btnBuy.NotDestroyed(b => b.SetVisible(value)); }
        }

        public bool LikeEnabled
        {
            get { return this.btnLike.NotDestroyed(b => b.Visibility == ViewStates.Visible); }
            set { this.btnLike.NotDestroyed(b => b.SetVisible(value)); }
        }

        public string BackgroundImageUrl
        {
            set
            {
                // Null or empty clears the image and hides the view, so no stale background stays
                // behind.
                if (value.IsNullOrEmpty())
                {
                    this.imgPlayerBackground.Clear();
                    this.imgPlayerBackground.Visibility = ViewStates.Gone;
                }
                else
                {
                    this.imgPlayerBackground.NotDestroyed(i =>
                    {
                        i.Visibility = ViewStates.Visible;
                        i.ImageUrl = value;
                    });
                }
            }
        }

        public string AlbumArtUrl
        {
            set
            {
                this.imgAlbumArt.NotDestroyed(i =>
                {
                    i.ImageUrl = value;
                    // Only null gets the transparent background; an empty string is passed to the
                    // view as-is.
                    if (value == null) i.SetBackgroundColor(Color.Transparent);
                });
            }
        }

        /// <summary>With a percentage value between 0.0f and 1.0f.</summary>
        public float Seek
        {
            // Progress is treated as hundredths. Setting 0.425 stores (int)42.5 = 42, which reads
            // back as 0.42. Setting Progress from code is not reported as FromUser, so this setter
            // does not raise OnSeek.
            get { return this.skbScrubber.NotDestroyed(pb => (pb.Progress / 100f)); }
            set { this.skbScrubber.NotDestroyed(pb => pb.Progress = (int)(value * 100f)); }
        }

        public TimeSpan PlayTime
        {
            set
            {
                // The hours count in the minutes, so 1:05:07 shows as "65:07".
                this.tvCurrentPosition.NotDestroyed(t => t.SetNormalText(string.Format("{0:D2}:{1:D2}", (int)value.TotalMinutes, value.Seconds)));
            }
        }

        public TimeSpan Duration
        {
            set
            {
                // This uses the same minutes:seconds format as PlayTime. For example, 2:03:04.9
                // gives TotalMinutes 123.08, shown as "123:04"; fractional seconds are dropped. D2
                // only pads up to two digits.
                this.tvDuration.NotDestroyed(t => t.SetNormalText(string.Format("{0:D2}:{1:D2}", (int)value.TotalMinutes, value.Seconds)));
            }
        }

        public string TrackCount
        {
            set
            {
                this.tvTrackCount.NotDestroyed(t => {
                    t.SetNormalText(value);
                    // Null or empty text hides the view, so the layout can close the gap. The same
                    // rule applies to Title, SubTitle and Artist.
                    t.SetVisible(!value.IsNullOrEmpty());
                });
            }
        }

        /// <summary>
        /// Stored only; no view shows this value.
        /// </summary>
        public float Buffering { get; set; }

        public string Title
        {
            set
            {
                this.tvTrackTitle.NotDestroyed(t =>
                {
                    t.SetNormalText(value);
                    t.SetVisible(!value.IsNullOrEmpty());
                });
            }
        }

        public string SubTitle
        {
            set
            {
                this.tvTrackSubTitle.NotDestroyed(t =>
                {
                    t.SetNormalText(value);
                    t.SetVisible(!value.IsNullOrEmpty());
                });
            }
        }

        public string Artist
        {
            set
            {
                this.tvTrackArtist.NotDestroyed(t =>
                {
                    t.SetNormalText(value);
                    t.SetVisible(!value.IsNullOrEmpty());
                });
            }
        }
        #endregion

        #region Constructors

        public DefaultMusicPlayerSkin(Context context)
        {
            // The inflated view has no parent; whoever takes View must attach it.
            this.View = LayoutInflater.From(context).Inflate(Resource.Layout.default_music_player, null);
            this.View.BindLayoutAttributes(this);

            // This must run after binding, because the setter reaches btnPlayPause. It puts up the
            // initial play icon before any click can toggle the state.
            this.IsPlaying = false;
            this.WireControlEvents();

            // defaults
            this.ShareEnabled = false;
            this.LikeEnabled = false;
            this.BuyEnabled = false;

            // The optional views start hidden, and their setters reveal them once they get
            // content.
            this.imgPlayerBackground.Visibility = ViewStates.Gone;
            this.tvTrackTitle.Visibility = ViewStates.Gone;
            this.tvTrackSubTitle.Visibility = ViewStates.Gone;
            this.tvTrackArtist.Visibility = ViewStates.Gone;
            this.tvTrackCount.Visibility = ViewStates.Gone;
        }

        #endregion

        #region Private Methods

        protected void UpdatePlayPauseIcon()
        {
            this.btnPlayPause.NotDestroyed(b =>
            {
                // If only one icon exists, it is shown in both states. If both are null, the image
                // is cleared.
                if (pauseDrawable == null)
                    b.SetImageDrawable(this.playDrawable);
                else if (playDrawable == null)
                    b.SetImageDrawable(this.pauseDrawable);
                else
                    b.SetImageDrawable(this.IsPlaying ? this.pauseDrawable : this.playDrawable);
                b.RefreshDrawableState();
            });
        }
        #endregion

        #region Event Handlers

        
        void CloseHandler(object sender, EventArgs args)
        {
            this.OnClose.Dispatch();
        }

        void ShowHandler(object sender, EventArgs args)
        {
            this.OnShow.Dispatch();
        }

        void NextHandler(object sender, EventArgs args)
        {
            this.OnNext.Dispatch();
        }

        void PreviousHandler(object sender, EventArgs args)
        {
            this.OnPrevious.Dispatch();
        }

        void ShareHandler(object sender, EventArgs args)
        {
            this.OnShare.Dispatch();
        }

        void BuyHandler(object sender, EventArgs args)
        {
            this.OnBuy.Dispatch();
        }

        void LikeHandler(object sender, EventArgs args)
        {
            this.OnLike.Dispatch();
        }

        void WireControlEvents()
        {
            this.btnClose.Click += this.CloseHandler;
            this.btnShow.Click += this.ShowHandler;
            this.btnPlayPause.Click += this.PlayPauseClicked;
            this.btnNext.Click += this.NextHandler;
            this.btnPrevious.Click += this.PreviousHandler;
            this.skbScrubber.ProgressChanged += SeekbarValueChanged;
            this.btnShare.Click += ShareHandler;
            this.btnBuy.Click += BuyHandler;
            this.btnLike.Click += LikeHandler;
        }

        void UnWireControlEvents()
        {
            // NotDisposed guards each detach, because during Dispose a view's native peer may
            // already be gone.
            this.btnClose.NotDisposed(b => b.Click -= this.CloseHandler);
            this.btnShow.NotDisposed(b => b.Click -= this.ShowHandler);
            this.btnPlayPause.NotDisposed(b => b.Click -= this.PlayPauseClicked);
            this.btnNext.NotDisposed(b => b.Click -= this.NextHandler);
            this.btnPrevious.NotDisposed(b => b.Click -= this.PreviousHandler);
            this.skbScrubber.NotDisposed(b => b.ProgressChanged -= SeekbarValueChanged);
            this.btnShare.NotDisposed(b => b.Click -= ShareHandler);
            this.btnBuy.NotDisposed(b => b.Click -= BuyHandler);
            this.btnLike.NotDisposed(b => b.Click -= LikeHandler);
        }

        void EnableControl(View control, bool enabled = true)
        {
            control.NotDestroyed(c => {
                c.Enabled = enabled; c.Set_Alpha(enabled ? 1f : 0.5f);
            });
        }

        #endregion

        public void Dispose()
        {
            this.UnWireControlEvents();
            // The handlers are detached before the view is destroyed. View is null afterwards.
            this.View.Destroy();
            this.View = null;
        }

        void PlayPauseClicked(object sender, EventArgs e)
        {
            // The local state flips before the event is raised, so a handler that reads IsPlaying
            // sees the new value. For example, false becomes true, then OnPlay is raised.
            this.IsPlaying = !this.IsPlaying;
            if (this.IsPlaying)
                this.OnPlay.Dispatch();
            else
                this.OnPause.Dispatch();
        }

        void SeekbarValueChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            try
            {
                // Only user drags raise OnSeek, and the value is read back through Seek as a
                // fraction. A handler's exception is logged as a warning and kept out of the seek
                // bar's ProgressChanged callback.
                if (e.FromUser) this.OnSeek.Dispatch(this.Seek);
            }
            catch (Exception error)
            {
                Log.Warning("Error while trying to seek within the current song... => '{0}'", error.ToString());
            }
        }


    }
}

/*
 * A media player control for Android. The constructor inflates a layout, hands the inflated view
 * and this object to AndroidExtensions.T, and attaches handlers to the attributed button and seek
 * bar properties. The handlers turn clicks and user drags into the public events. Callers push
 * track text, artwork, progress and button state in through setters that mostly reach the widgets
 * through AndroidExtensions.NotDestroyed. Dispose detaches the same handlers, hands View to
 * AndroidExtensions.C and clears it, so the properties that read View or the widgets should not be
 * relied on afterwards.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Pelvedor;

namespace A
{
    class MediaPlayerView : AFK, IDisposable
    {
        /// <summary>
        /// The two icons are chosen by ApplyPlayPauseIcon from IsPlaying. If either is null, the
        /// other is shown whatever the state.
        /// </summary>
        protected Drawable play_icon = QE.I(2130837680);
        protected Drawable pause_icon = QE.I(2130837678);

        private bool isPlaying;
        private bool isLoading;

        /// <summary>
        /// SubscribeEvents dereferences every button and the seek bar property directly, so they
        /// must already be non-null when it runs right after AndroidExtensions.T. Setting IsPlaying
        /// first puts the play icon on the button before any click can arrive. The share, like and
        /// buy buttons and the track text and background views start out hidden until their setters
        /// are given values.
        /// </summary>
        public MediaPlayerView(Context context)
        {
            View = LayoutInflater.From(context).Inflate(2130903166, null);

            AndroidExtensions.T(View, this);

            IsPlaying = false;

            SubscribeEvents();

            ShareVisible = false;

            LikeVisible = false;
            BuyVisible = false;

            imgPlayerBackground.Visibility = ViewStates.Gone;
            tvTrackTitle.Visibility = ViewStates.Gone;
            tvTrackSubTitle.Visibility = ViewStates.Gone;
            tvTrackArtist.Visibility = ViewStates.Gone;
            tvTrackCount.Visibility = ViewStates.Gone;
        }

        [Pelvedor.UI.AMLayoutID(2131493277)]
        protected ImageButton btnClose { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493287)]
        protected ImageButton btnShow { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493282)]
        protected ImageButton btnPrevious { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493028)]
        protected ImageButton btnNext { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493281)]
        protected ImageButton btnPlayPause { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493271)]
        protected DWImageView imgPlayerBackground { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493106)]
        protected DWImageView imgAlbumArt { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493272)]
        protected TextView tvTrackCount { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493285)]
        protected SeekBar skbScrubber { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493284)]
        protected TextView tvCurrentPosition { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493286)]
        protected TextView tvDuration { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493274)]
        protected TextView tvTrackTitle { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493275)]
        protected TextView tvTrackSubTitle { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493276)]
        protected TextView tvTrackArtist { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493265)]
        protected DWButton btnShare { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493278)]
        protected DWButton btnBuy { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493279)]
        protected DWButton btnLike { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493137)]
        protected RelativeLayout cntRoot { get; set; }

        /// <summary>
        /// None of these events carries a sender. SeekChanged carries the scrubber position as a
        /// fraction computed by Progress.
        /// </summary>
        public event Action PreviousClicked;
        public event Action NextClicked;
        public event Action PlayClicked;
        public event Action PauseClicked;
        public event Action CloseClicked;
        public event Action ShowClicked;
        public event Action<float> SeekChanged;
        public event Action ShareClicked;
        public event Action BuyClicked;
        public event Action LikeClicked;

        public View View { get; private set; }

        #region UI
        public ImageButton ShowButton { get { return btnShow; } }
        /// <summary>
        /// Every set reapplies the icon, even when the value does not change. Setting it from code
        /// raises neither PlayClicked nor PauseClicked.
        /// </summary>
        public bool IsPlaying { get { return isPlaying; } set { isPlaying = value; UpdatePlayPauseIcon(); } }

        /// <summary>
        /// True forces the play icon, disables the button and passes alpha 0.5. False re-enables it
        /// at alpha 1 but leaves the play icon in place until IsPlaying is next set.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                AndroidExtensions.NotDestroyed(btnPlayPause, it =>
                {
                    if (value)
                    {
                        it.SetImageDrawable(play_icon);
                        it.RefreshDrawableState();
                    }
                    it.Enabled = !value;
                    AndroidExtensions.Set_Alpha(it, value ? 0.5f : 1f);
                });
            }
        }

        public bool PlayPauseEnabled
        {
            get => AndroidExtensions.NotDestroyed(btnPlayPause, it => it.Enabled);
            set => SetEnabled(btnPlayPause, value);
        }

        public bool PreviousEnabled
        {
            get => AndroidExtensions.NotDestroyed(btnPrevious, it => it.Enabled);
            set => SetEnabled(btnPrevious, value);
        }

        public bool NextEnabled
        {
            get => AndroidExtensions.NotDestroyed(btnNext, it => it.Enabled);
            set => SetEnabled(btnNext, value);
        }

        public bool ShareVisible
        {
            get => AndroidExtensions.NotDestroyed(btnShare, it => it.Visibility == ViewStates.Visible);
            set => AndroidExtensions.NotDestroyed(btnShare, it => AndroidExtensions.T(it, value, true));
        }
        public bool BuyVisible
        {
            get => AndroidExtensions.NotDestroyed(btnBuy, it => it.Visibility == ViewStates.Visible);
            set => AndroidExtensions.NotDestroyed(btnBuy, it => AndroidExtensions.T(it, value, true));
        }
        public bool LikeVisible
        {
            get => AndroidExtensions.NotDestroyed(btnLike, it => it.Visibility == ViewStates.Visible);
            set => AndroidExtensions.NotDestroyed(btnLike, it => AndroidExtensions.T(it, value, true));
        }

        /// <summary>
        /// Write-only. When WG.T accepts the value, the background is cleared with CIN and hidden.
        /// Unlike the other branch, that path touches imgPlayerBackground directly rather than
        /// through NotDestroyed.
        /// </summary>
        public string BackgroundImageUrl { set
            {
                if (WG.T(value))
                {
                    imgPlayerBackground.CIN();
                    imgPlayerBackground.Visibility = ViewStates.Gone;
                    return;
                }
                AndroidExtensions.NotDestroyed(imgPlayerBackground, it =>
                {
                    it.Visibility = ViewStates.Visible;
                    it.ImageUrl = value;
                });
            } }
        /// <summary>
        /// A null URL also sets the view's background colour to transparent. The album art view is
        /// never hidden here.
        /// </summary>
        public string AlbumArtUrl { set { AndroidExtensions.NotDestroyed(imgAlbumArt, it =>
                {
                    it.ImageUrl = value;
                    if (value == null) (it as View).SetBackgroundColor(Color.Transparent);
                });
            } }

        /// <summary>
        /// The seek bar's integer progress is divided by 100. Setting 0.257 stores 25, and reading
        /// it back gives 0.25, so values are truncated to hundredths.
        /// </summary>
        public float Progress
        {
            get { return AndroidExtensions.NotDestroyed(skbScrubber, it => it.Progress / 100f); }

            set { AndroidExtensions.NotDestroyed(skbScrubber, it => it.Progress = (int)(value * 100f)); }
        }

        public TimeSpan CurrentPosition
        {
            // The hours count in the minutes and the seconds have two digits: 65 seconds shows as
            // "1:05", and 1:02:03 as "62:03".
            set { AndroidExtensions.NotDestroyed(tvCurrentPosition, it => AndroidExtensions.ajh(it, $"{(int)value.TotalMinutes}:{value.Seconds:D2}", false)); }
        }
        /// <summary>
        /// Uses the same minutes:seconds format as CurrentPosition. A duration of 3 minutes 7
        /// seconds shows as "3:07".
        /// </summary>
        public TimeSpan Duration
        {
            set { AndroidExtensions.NotDestroyed(tvDuration, it => AndroidExtensions.ajh(it, $"{(int)value.TotalMinutes}:{value.Seconds:D2}", false)); }
        }

        /// <summary>
        /// The text is written first, then visibility is passed as the negation of WG.T on the same
        /// value. The three track text setters below follow the same pattern.
        /// </summary>
        public string TrackCount { set { AndroidExtensions.NotDestroyed(tvTrackCount, it =>
                {
                    AndroidExtensions.ajh(it, value, false);
                    AndroidExtensions.T(it, !WG.T(value), true);
                }); } }

        /// <summary>
        /// A plain stored value. Nothing in this class reads it or shows it on a widget.
        /// </summary>
        public float Buffering { get; set; }

        public string TrackTitle { set { AndroidExtensions.NotDestroyed(tvTrackTitle, it =>
                   {
                       AndroidExtensions.ajh(it, value, false);
                       AndroidExtensions.T(it, !WG.T(value), true);
                   });
               }
        }
        public string TrackSubTitle { set { AndroidExtensions.NotDestroyed(tvTrackSubTitle, it =>
                   {
                       AndroidExtensions.ajh(it, value, false);
                       AndroidExtensions.T(it, !WG.T(value), true);
                   });
               }
        }
        public string TrackArtist { set { AndroidExtensions.NotDestroyed(tvTrackArtist, it =>
                   {
                       AndroidExtensions.ajh(it, value, false);
                       AndroidExtensions.T(it, !WG.T(value), true);
                   });
               }
        }

        protected void UpdatePlayPauseIcon()
        {
            AndroidExtensions.NotDestroyed(btnPlayPause, ApplyPlayPauseIcon);
        }

        void OnCloseClick(object sender, EventArgs e)
        {
            WG.Q(CloseClicked);
        }

        void OnShowClick(object sender, EventArgs e)
        {
            WG.Q(ShowClicked);
        }
        void OnNextClick(object sender, EventArgs e)
        {
            WG.Q(NextClicked);
        }

        void OnPreviousClick(object sender, EventArgs e)
        {
            WG.Q(PreviousClicked);
        }

        void OnShareClick(object sender, EventArgs e)
        {
            WG.Q(ShareClicked);
        }
        void OnBuyClick(object sender, EventArgs e)
        {
            WG.Q(BuyClicked);
        }
        void OnLikeClick(object sender, EventArgs e)
        {
            WG.Q(LikeClicked);
        }

        /// <summary>
        /// Each handler added here has a matching removal in UnsubscribeEvents. A second call would
        /// attach every handler twice and raise each event twice per click.
        /// </summary>
        void SubscribeEvents()
        {

            btnClose.Click += OnCloseClick;
            btnShow.Click += OnShowClick;
            btnPlayPause.Click += OnPlayPauseClick;
            btnNext.Click += OnNextClick;
            btnPrevious.Click += OnPreviousClick;
            skbScrubber.ProgressChanged += OnScrubberProgressChanged;
            btnShare.Click += OnShareClick;
            btnBuy.Click += OnBuyClick;
            btnLike.Click += OnLikeClick;

        }
        /// <summary>
        /// Each removal goes through NotDisposed with a typed helper below, so a widget that fails
        /// that check keeps its handler.
        /// </summary>
        void UnsubscribeEvents()
        {
            AndroidExtensions.NotDisposed(btnClose, RemoveCloseHandler);
            AndroidExtensions.NotDisposed(btnShow, RemoveShowHandler);
            AndroidExtensions.NotDisposed(btnPlayPause, RemovePlayPauseHandler);
            AndroidExtensions.NotDisposed(btnNext, RemoveNextHandler);
            AndroidExtensions.NotDisposed(btnPrevious, RemovePreviousHandler);
            AndroidExtensions.NotDisposed(skbScrubber, RemoveScrubberHandler);
            AndroidExtensions.NotDisposed(btnShare, RemoveShareHandler);
            AndroidExtensions.NotDisposed(btnBuy, RemoveBuyHandler);
            AndroidExtensions.NotDisposed(btnLike, RemoveLikeHandler);

        }

        /// <summary>
        /// The alpha mirrors IsLoading: 1 when enabled, 0.5 when disabled.
        /// </summary>
        void SetEnabled(View view, bool enabled = true)
        {
            AndroidExtensions.NotDestroyed(view, it => { it.Enabled = enabled; AndroidExtensions.Set_Alpha(it, enabled ? 1f : 0.5f); });
        }

        #region IDisposable
        /// <summary>
        /// After this, View is null and the handlers are gone. Setters that reach widgets through
        /// NotDestroyed still depend on what that call does with the widget properties, which are
        /// not cleared.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeEvents();
            AndroidExtensions.C(View);
            View = null;

        }
        /// <summary>
        /// The state is flipped before deciding which event to raise. From paused, a click sets
        /// IsPlaying to true, shows the pause icon and raises PlayClicked. A second click reverses
        /// this and raises PauseClicked.
        /// </summary>
        void OnPlayPauseClick(object sender, EventArgs e)
        {
            IsPlaying = !IsPlaying;
            if (IsPlaying) WG.Q(PlayClicked);
            else WG.Q(PauseClicked);
        }
        /// <summary>
        /// Only changes with FromUser set raise SeekChanged, so assigning Progress from code does
        /// not echo back to listeners. The value sent is read back through Progress, so it is
        /// already truncated to hundredths. Any exception is caught and its text passed to YK.U
        /// with a label rather than propagated out of the Android callback.
        /// </summary>
        void OnScrubberProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            try
            {
                if (e.FromUser) WG.N(SeekChanged, Progress);
            }
            catch (Exception ex) { YK.U("PlayerDialog ProgressChanged Exception", ex.ToString()); }
        }

        /// <summary>
        /// If both icons are null, the first branch runs and sets a null drawable.
        /// </summary>
        private void ApplyPlayPauseIcon(ImageButton button)
        {
            if (pause_icon == null)
                button.SetImageDrawable(play_icon);
            else if (play_icon == null)
                button.SetImageDrawable(pause_icon);
            else
                button.SetImageDrawable(IsPlaying ? pause_icon : play_icon);
            button.RefreshDrawableState();
        }
        #endregion

        /// <summary>
        /// These helpers exist so that each widget type matches the action parameter expected by
        /// NotDisposed. Each one removes exactly the handler SubscribeEvents added to that widget.
        /// </summary>
        void RemoveCloseHandler(ImageButton button)
        {
            button.Click -= OnCloseClick;
        }
        void RemoveShowHandler(ImageButton button)
        {
            button.Click -= OnShowClick;
        }
        void RemovePlayPauseHandler(ImageButton button)
        {
            button.Click -= OnPlayPauseClick;
        }
        void RemoveNextHandler(ImageButton button)
        {
            button.Click -= OnNextClick;
        }
        void RemovePreviousHandler(ImageButton button)
        {
            button.Click -= OnPreviousClick;
        }
        void RemoveScrubberHandler(SeekBar scrubber)
        {
            scrubber.ProgressChanged -= OnScrubberProgressChanged;
        }
        void RemoveShareHandler(DWButton button)
        {
            button.Click -= OnShareClick;
        }
        void RemoveBuyHandler(DWButton button)
        {
            button.Click -= OnBuyClick;
        }
        void RemoveLikeHandler(DWButton button)
        {
            button.Click -= OnLikeClick;
        }
        #endregion
    }
}

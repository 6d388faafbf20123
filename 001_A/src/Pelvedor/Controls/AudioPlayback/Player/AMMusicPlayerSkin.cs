/*
 * Restyles the stock music player skin once the base constructor has inflated and bound its views.
 * The root container is hidden first, then sizes, paddings, text sizes and colours are applied
 * from Theme. Themed images load asynchronously in four groups: the plain buttons, play/pause, the
 * three action buttons and the seek bar. Each group catches and logs its own failure, so one bad
 * image does not stop the rest. The root is shown again only after the awaited groups have
 * finished. Because SetupControls is async void, the constructor returns before any image is
 * applied.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Pelvedor;
using System;

namespace Pelvedor.Controls.AudioPlayback
{
    class AMMusicPlayerSkin : DefaultMusicPlayerSkin
    {
        public AMMusicPlayerSkin(Context context)
            : base(context)
        {
            // Not awaited: construction completes while the awaited loads inside SetupControls are
            // still pending, so callers may set player state before the themed drawables arrive.
            SetupControls();
        }

        async void SetupControls()
        {
            // Customizable values
            cntRoot.Visibility = ViewStates.Gone;
            // The root stays hidden from here until the final step, so a half-styled player is
            // never shown.
            cntRoot.DestroyBackground(false);
            cntRoot.SetBackgroundColor(Color.Transparent);

            // BACKGROUND IMAGE
            imgPlayerBackground.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
            imgPlayerBackground.CacheMode = CacheMode.Persistent;

            // An empty or missing theme entry hides the background view; otherwise the view is
            // shown and loads the URL.
            BackgroundImageUrl = Theme.Images["MusicBackgroundImage"];

            // BUTTON SIZES
            btnClose.SetSize((43).Ios(), (43).Ios());
            btnShow.SetSize((44).Ios(), (44).Ios());
            btnPrevious.SetSize((64).Ios(), (65).Ios());
            btnPlayPause.SetSize((67).Ios(), (67).Ios());
            btnNext.SetSize((64).Ios(), (65).Ios());

            // BUTTON PADDING (required by Android)
            btnClose.SetPadding(0);
            btnShow.SetPadding(0);
            btnPrevious.SetPadding(0);
            btnPlayPause.SetPadding(0);
            btnNext.SetPadding(0);

            // FONTS
            var musicTextColor = Theme.ColorWithFallback("MusicTextColor", Color.White);
            tvTrackCount.SetTextColor(musicTextColor);
            tvTrackCount.TextSize = 13;

            tvTrackTitle.TextSize = 16;
            tvTrackTitle.SetTextColor(musicTextColor);

            tvTrackSubTitle.TextSize = 13;
            tvTrackSubTitle.SetTextColor(musicTextColor);

            tvTrackArtist.TextSize = 12;
            tvTrackArtist.SetTextColor(musicTextColor);

            var musicTimeColor = Theme.Colors["MusicTimeColor", "MusicTextColor", "TextColor"];
            tvCurrentPosition.SetTextColor(musicTimeColor);
            tvDuration.SetTextColor(musicTimeColor);
            tvCurrentPosition.TextSize = 13;
            tvDuration.TextSize = 13;

            // BUTTON TEXT
            btnLike.Text = System.L.S["Like"];
            btnShare.Text = System.L.S["Share"];
            btnBuy.Text = System.L.S["Buy"];

            btnLike.SetHeight((31).Ios());
            btnShare.SetHeight((31).Ios());
            btnBuy.SetHeight((31).Ios());

            // BUTTON TEXT COLORS
            var buttonTextColor = Theme.ColorWithFallback("MusicButtonTextColor", Color.Black);
            btnLike.SetTextColor(buttonTextColor);
            btnShare.SetTextColor(buttonTextColor);
            btnBuy.SetTextColor(buttonTextColor);

            // LoadButtonImage is async void and catches its own errors, so these four loads run
            // without being awaited and can finish after the root becomes visible.
            LoadButtonImage(this.btnClose, Theme.Images["MusicCloseButton"]);
            LoadButtonImage(this.btnShow, Theme.Images["MusicOpenButton"]);
            LoadButtonImage(this.btnPrevious, Theme.Images["MusicPreviousButton"]);
            LoadButtonImage(this.btnNext, Theme.Images["MusicNextButton"]);

            try
            {
                // The loads run one after the other. If the pause load throws, the play drawable
                // is already replaced, but the pause drawable keeps the base default and the icon
                // is not refreshed. If a load yields null, CreateButtonDrawable returns null and
                // UpdatePlayPauseIcon falls back to the other icon.
                var playDrawable = await DrawableCache.LoadDrawableAsync(btnPlayPause, Theme.Images["MusicPlayButton"], CacheMode.Persistent);
                this.playDrawable = CreateButtonDrawable(playDrawable);
                var pauseDrawable = await DrawableCache.LoadDrawableAsync(btnPlayPause, Theme.Images["MusicPauseButton"], CacheMode.Persistent);
                this.pauseDrawable = CreateButtonDrawable(pauseDrawable);

                this.UpdatePlayPauseIcon();
            }
            catch (Exception drawableError)
            {
                Log.Debug("Error setting music player play/pause drawables: {0}", drawableError.ToString());
            }

            try
            {
                // One image is loaded here, and each action button gets its own state-list wrapper
                // around it.
                var btnDrawable = await DrawableCache.LoadDrawableAsync(null, Theme.Images["MusicActionButton"], CacheMode.Persistent);
                var btnBackground = btnDrawable;

                // ACTION BUTTON BACKGROUND IMAGE
                btnLike.NotDestroyed(b => b.SetBackgroundDrawable(CreateButtonDrawable(btnBackground)));

                // ACTION BUTTON BACKGROUND IMAGE
                btnShare.NotDestroyed(b => b.SetBackgroundDrawable(CreateButtonDrawable(btnBackground)));

                // ACTION BUTTON BACKGROUND IMAGE
                btnBuy.NotDestroyed(b => b.SetBackgroundDrawable(CreateButtonDrawable(btnBackground)));
            }
            catch (Exception btnDrawableError)
            {
                Log.Debug("Error setting music player button drawables: {0}", btnDrawableError.ToString());
            }

            // SEEK BAR BACKGROUNDS
            try
            {
                // These are sequential awaits inside one try, so a failure in any of the three
                // loads leaves the scrubber with its layout drawables.
                var seekbarBackground = await DrawableCache.LoadDrawableAsync(null, Theme.Images["MusicProgressbarNormalImage"], CacheMode.Persistent);
                var seekbarProgress = await DrawableCache.LoadDrawableAsync(null, Theme.Images["MusicProgressbarActiveImage"], CacheMode.Persistent);
                var seekbarThumb = await DrawableCache.LoadDrawableAsync(null, Theme.Images["MusicProgressbarHandleImage"], CacheMode.Persistent);

                skbScrubber.NotDestroyed(s => s.SetProgressDrawable(seekbarProgress, seekbarBackground));
                skbScrubber.NotDestroyed(s => s.SetThumb(seekbarThumb, (29).Ios(), (29).Ios()));
            }
            catch (Exception seekbarError)
            {
                Log.Debug("Error setting music player seekbar drawables: {0}", seekbarError.ToString());
            }

            // This step is reached even when every group above failed, so the player always
            // becomes visible.
            cntRoot.NotDestroyed(v => v.Visibility = ViewStates.Visible);
        }

        /// <summary>
        /// Wraps an image so it shows at reduced opacity while pressed. With the default 0.7, the
        /// pressed alpha is (int)(0.7 × 255) = (int)178.5 = 178. A null input returns null, which
        /// callers pass on as "no image".
        /// </summary>
        Drawable CreateButtonDrawable(Drawable drawable, float selectedAlpha = 0.7f)
        {
            if (drawable == null) return null;
            var stateList = new DWStateListDrawable();
            var alpha = (int)(selectedAlpha * 255f);
            stateList.AddState(new[] { global::Android.Resource.Attribute.StatePressed }, drawable, alpha: alpha);
            // The empty state array is the catch-all entry, and it is added after the pressed
            // entry.
            stateList.AddState(new int[0], drawable, alpha: -1);
            return stateList;
        }

        /// <summary>
        /// A null or empty image name clears the button's image. A failed load is only logged, so
        /// the button keeps its current image.
        /// </summary>
        async void LoadButtonImage(ImageButton btn, string img)
        {
            if (img.IsNullOrEmpty())
            {
                SetButtonDrawable(btn, null);
                return;
            }
            try
            {
                var drawable = await DrawableCache.LoadDrawableAsync(btn, img, CacheMode.Persistent);
                SetButtonDrawable(btn, CreateButtonDrawable(drawable));
            }
            catch (Exception error)
            {
                Log.Debug("Error loading music player button drawable: {0}", error.ToString());
            }
        }

        void SetButtonDrawable(ImageButton btn, Drawable drawable)
        {
            btn.NotDestroyed(b =>
            {
                b.SetImageDrawable(drawable);
                // Refreshes the state so the state-list entry that matches the current pressed
                // state is picked immediately.
                b.RefreshDrawableState();
            });
        }
    }
}

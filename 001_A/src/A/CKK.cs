/*
 * Styles a media-player panel from theme values and shows it when done. The constructor calls
 * LoadAppearance, which hides the root container and applies colours, text sizes, localised button
 * labels and button sizes. It then awaits bitmap drawables in three separate try blocks, so a
 * failure in one is logged and the rest still run. Each drawable is wrapped by
 * CreatePressedDrawable so it dims while pressed, and LoadButtonImage with SetButtonImage handles
 * the four image buttons the same way.
 */
using System;
using System.Runtime.CompilerServices;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor;
using ES = Pelvedor.DWImageView.ES;

namespace A
{
    sealed class CKK : TFK
    {
        //-----------------------------------------------------------------------------
        public CKK(Context context) : base(context)
        {
            // LoadAppearance is async void, so the constructor returns at its first await while
            // the rest of the styling finishes later, and the caller cannot await it or catch its
            // exceptions.
            LoadAppearance();
        }
        //-----------------------------------------------------------------------------
        async void LoadAppearance()
        {
            // The root stays hidden until the last line of LoadAppearance, so half-styled views
            // are not shown.
            cntRoot.Visibility = ViewStates.Gone;
            cntRoot.T(false);
            cntRoot.SetBackgroundColor(Color.Transparent);

            imgPlayerBackground.ImageScaleType = ES.N;
            imgPlayerBackground.CacheMode = CacheMode.Persistent;

            LN = global::Pelvedor.Theme.Images[OJK.N(580602)];
            // Sizes are written as sums before Ios() is applied: 23 + 10 * 2 = 43 here, and
            // previous/next get 64 wide by 65 high (32 + 32, 33 + 32).
            View closeView = btnClose.J((23 + 10 * 2).Ios(), (23 + 10 * 2).Ios());
            View showView = btnShow.J((22 + 11 * 2).Ios(), (22 + 11 * 2).Ios());
            View previousView = btnPrevious.J((32 + 16 * 2).Ios(), (33 + 16 * 2).Ios());
            View playPauseView = btnPlayPause.J((33 + 17 * 2).Ios(), (33 + 17 * 2).Ios());
            View nextView = btnNext.J((32 + 16 * 2).Ios(), (33 + 16 * 2).Ios());
            btnClose.T(0);
            btnShow.T(0);
            btnPrevious.T(0);
            btnPlayPause.T(0);
            btnNext.T(0);

            Color color = global::Pelvedor.Theme.ColorWithFallback(OJK.N(580643), Color.White);
            tvTrackCount.SetTextColor(color);
            tvTrackTitle.SetTextColor(color);
            tvTrackSubTitle.SetTextColor(color);
            tvTrackArtist.SetTextColor(color);

            Color color2 = global::Pelvedor.Theme.Colors[OJK.N(580672), OJK.N(580643), OJK.N(15005)];
            tvCurrentPosition.SetTextColor(color2);
            tvDuration.SetTextColor(color2);

            tvTrackCount.TextSize = 13;
            tvTrackTitle.TextSize = 16;
            tvTrackSubTitle.TextSize = 13;
            tvTrackArtist.TextSize = 12;
            tvCurrentPosition.TextSize = 13;
            tvDuration.TextSize = 13;

            btnLike.Text = A.AK.J[OJK.N(2654)];
            btnShare.Text = A.AK.J[OJK.N(25037)];
            btnBuy.Text = A.AK.J[OJK.N(289057)];

            btnLike.SetHeight(31.Ios());
            btnShare.SetHeight(31.Ios());
            btnBuy.SetHeight(31.Ios());

            Color color3 = global::Pelvedor.Theme.ColorWithFallback(OJK.N(580701), Color.Black);
            btnLike.SetTextColor(color3);
            btnShare.SetTextColor(color3);
            btnBuy.SetTextColor(color3);

            // These LoadButtonImage calls are not awaited, so the four button images load
            // alongside the rest and may finish after the root has been made visible.
            LoadButtonImage(btnClose, global::Pelvedor.Theme.Images[OJK.N(580742)]);
            LoadButtonImage(btnShow, global::Pelvedor.Theme.Images[OJK.N(580775)]);
            LoadButtonImage(btnPrevious, global::Pelvedor.Theme.Images[OJK.N(580806)]);
            LoadButtonImage(btnNext, global::Pelvedor.Theme.Images[OJK.N(580845)]);

            try
            {
                // DL and BL are both set before base.MN() runs; if either await throws, MN is
                // skipped and only the log entry records it.
                BitmapDrawable u = await XE.G(btnPlayPause, global::Pelvedor.Theme.Images[OJK.N(580876)], CacheMode.Persistent);
                DL = CreatePressedDrawable(u);

                BitmapDrawable x = await XE.G(btnPlayPause, global::Pelvedor.Theme.Images[OJK.N(580907)], CacheMode.Persistent);
                BL = CreatePressedDrawable(x);

                base.MN();
            }
            catch (Exception ex)
            {
                YK.H(OJK.N(580940), ex.ToString());
            }

            try
            {
                // One drawable y is shared by the three text buttons, but each button gets its own
                // state-list wrapper built from it.
                BitmapDrawable y = await XE.G(null, global::Pelvedor.Theme.Images[OJK.N(581045)], CacheMode.Persistent);
                btnLike.NotDestroyed(b =>
                {
                    b.SetBackgroundDrawable(CreatePressedDrawable(y));
                });
                btnShare.NotDestroyed(b =>
                {
                    b.SetBackgroundDrawable(CreatePressedDrawable(y));
                });
                btnBuy.NotDestroyed(b =>
                {
                    b.SetBackgroundDrawable(CreatePressedDrawable(y));
                });
            }
            catch (Exception ex)
            {
                YK.H(OJK.N(581080), ex.ToString());
            }

            try
            {
                BitmapDrawable y = await XE.G(null, global::Pelvedor.Theme.Images[OJK.N(581177)], CacheMode.Persistent);
                BitmapDrawable z = await XE.G(null, global::Pelvedor.Theme.Images[OJK.N(581232)], CacheMode.Persistent);
                BitmapDrawable w = await XE.G(null, global::Pelvedor.Theme.Images[OJK.N(581287)], CacheMode.Persistent);
                // The scrubber is configured in two NotDestroyed calls, first with z and y, then
                // with w and a 29-unit size pair.
                skbScrubber.NotDestroyed(tv =>
                {
                    tv.T(z, y);
                });
                skbScrubber.NotDestroyed(tv =>
                {
                    tv.T(w, 29.Ios(), 29.Ios());
                });
            }
            catch (Exception ex)
            {
                YK.H(OJK.N(581342), ex.ToString());
            }

            // Runs even if a try block above failed, because each block catches its own
            // exceptions.
            cntRoot.NotDestroyed(b => b.Visibility = ViewStates.Visible);
        }
        //-----------------------------------------------------------------------------
        Drawable CreatePressedDrawable(Drawable drawable, float pressedAlpha = 0.7f)
        {
            // A null input returns null, so callers can pass through a missing image without a
            // check.
            if (drawable == null)
                return null;

            DWStateListDrawable kb = new DWStateListDrawable();

            // A state list uses the first entry that matches, and the empty state set in the next
            // line matches every state, so the pressed entry must come first. Its alpha is
            // (int)(0.7 * 255) = (int)178.5 = 178.
            kb.AddState(new int[] { Android.Resource.Attribute.StatePressed }, drawable, default(Color), default(Color), default(Color), (int)(pressedAlpha * 255));
            kb.AddState(new int[0], drawable, default(Color), default(Color), default(Color), -1);

            return kb;
        }
        //-----------------------------------------------------------------------------
        async void LoadButtonImage(ImageButton tv, string str)
        {
            // When WG.T(str) is true, the button's image is cleared at once and nothing is
            // awaited.
            if (WG.T(str))
            {
                SetButtonImage(tv, (Drawable)null);
                return;
            }

            try
            {
                BitmapDrawable y = await XE.G(tv, str, CacheMode.Persistent);
                SetButtonImage(tv, CreatePressedDrawable(y));
            }
            catch (Exception ex)
            {
                // On failure, this call does not change the button's image.
                YK.H(OJK.N(581441), ex.ToString());
            }
        }
        //-----------------------------------------------------------------------------
        void SetButtonImage(ImageButton tv, Drawable d)
        {
            tv.NotDestroyed(b =>
            {
                b.SetImageDrawable(d);
                // Refreshing the drawable state makes the new state list show the drawable for the
                // button's current state, for example pressed.
                b.RefreshDrawableState();
            });
        }
        //-----------------------------------------------------------------------------
    }
}

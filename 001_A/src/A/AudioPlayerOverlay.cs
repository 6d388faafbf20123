/*
 * Keeps an audio player view shown as two overlay containers on the current content view, mirrors
 * an audio service's state into that view, and moves between an expanded and a collapsed position.
 * O shows the overlay: it wires view and service events, pushes the current track, control and
 * progress state, and then either attaches fresh containers or re-expands the existing ones. Z
 * collapses the overlay without detaching it. G tears everything down and schedules DetachViews
 * through BX.IL. IsDisplayed gates every service-event handler, while isAttached guards against
 * attaching twice and makes the deferred removal callbacks back off.
 */
using System;
using Android.App;
using Application = Android.App.Application;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.IoC;
using Pelvedor.Services;
using Com.NineOldAndroids.Animations;

namespace A
{
[JNN(typeof(BY), RegistrationType.Singleton)]
sealed class AudioPlayerOverlay : BY  // avoid accidental derivation
{
    public bool ShowTrackTitle { get => showTrackTitle; set => showTrackTitle = value; }

    public string Description { get => description; set => description = value; }
    public bool IsDisplayed { get => isDisplayed; private set => isDisplayed = value; }


    /// <summary>
    /// The source-changed subscription lasts for the object's lifetime, unlike the other service
    /// events, which are wired only while displayed. The player view is created here so that O and
    /// AttachViews find one ready.
    /// </summary>
    public AudioPlayerOverlay()
    {
        audioService.Q += OnCurrentAudioSourceChanged;
        var created = EnsurePlayerView();
    }

    /// <summary>
    /// Static, so it is resolved once when the type is first used and shared by every instance.
    /// </summary>
    private static readonly BMN audioService = Pelvedor.IoC.ServiceLocator.Default.Resolve<BMN>();
    private bool
        showTrackTitle;
    private string
        description;
    private bool
        isDisplayed;

    private RelativeLayout
        contentContainer,
        buttonContainer;
    /// <summary>
    /// EnsurePlayerView replaces it when it is null or when aje() on its View returns true.
    /// </summary>
    private AFK
        playerView;
    /// <summary>
    /// True from AttachViews until G. It stops a second attach, and it makes RemoveContentContainer
    /// and RemoveButtonContainer skip removal when O attached again before their fade ended.
    /// </summary>
    private bool
        isAttached;

    private WindowManagerLayoutParams
            buttonLayoutParams,
            contentLayoutParams;



    /// <summary>
    /// Called only when O flips IsDisplayed to true. Z and G undo it only when IsDisplayed was
    /// true, which keeps subscribe and unsubscribe calls balanced.
    /// </summary>
    private void SubscribeToAudioEvents()
    {
        audioService.T += OnAlbumChanged;
        audioService.N += OnTrackChanged;
        audioService.J += OnDurationChanged;
        audioService.I += OnAudioStateChanged;
        audioService.X += OnPlayerUpdated;


    }
    private void UnsubscribeFromAudioEvents()
    {
        audioService.T -= OnAlbumChanged;
        audioService.N -= OnTrackChanged;
        audioService.J -= OnDurationChanged;
        audioService.I -= OnAudioStateChanged;
        audioService.X -= OnPlayerUpdated;
    }
    /// <summary>
    /// Routes the view's events straight to service methods, except JL, which goes through OnSeek
    /// to scale the position. The FL line requires audioService to be an OEL; otherwise the cast
    /// throws InvalidCastException.
    /// </summary>
    private void SubscribeToViewEvents()
    {
        if (playerView != null)
        {
            playerView.KL += audioService.EN;
            playerView.LL += audioService.GN;
            playerView.FL += ((OEL)audioService).RN;
            playerView.TL += audioService.WN;
            playerView.AL += audioService.FK;
            playerView.JL += OnSeek;
            playerView.XL += audioService.QK;
            playerView.ML += audioService.VN;
            playerView.IL += audioService.HN;

        }
    }
    /// <summary>
    /// Must mirror SubscribeToViewEvents handler for handler. It acts on whichever playerView is
    /// current at call time.
    /// </summary>
    private void UnsubscribeFromViewEvents()
    {
        if (playerView != null)
        {
            playerView.KL -= audioService.EN;
            playerView.LL -= audioService.GN;
            playerView.FL -= ((OEL)audioService).RN;
            playerView.TL -= audioService.WN;
            playerView.AL -= audioService.FK;
            playerView.JL -= OnSeek;
            playerView.XL -= audioService.QK;
            playerView.ML -= audioService.VN;
            playerView.IL -= audioService.HN;
        }
    }
    /// <summary>
    /// Changes WL only while the overlay is not displayed and aje() on WL is false.
    /// </summary>
    private void OnKeyboardMayChange(object sender, UIManager.KeyboardChangedEventArgs args)
    {
        var
            button = playerView.WL;

        if (button.aje())
        {
            return;
        }


        if (IsDisplayed)
        {
            return;
        }
        if (args.KeyboardVisible)
        {
            // Requiring an alpha of exactly 1 keeps the hide branch from restarting mid-fade. WL
            // is disabled at once, but it becomes Gone only when the 400 ms J call finishes.
            if (button.Get_Alpha() == 1)
            {
                button.Enabled = false;
                button.J(400,
                    () =>
                    {
                        button.NotDestroyed(b => b.Visibility = ViewStates.Gone);
                    });
            }
        }
        else
        {


            if (button.Get_Alpha() < 1)
            {
                // Visibility and Enabled are restored before T(400) starts, so WL can be seen and
                // tapped while it animates back.
                button.Visibility = ViewStates.Visible;
                button.Enabled = true;
                var
                    animator = button.T(400);
            }
        }
    }
    /// <summary>
    /// Every service handler ignores events while not displayed and passes the refresh to BX.IL
    /// instead of updating views inline.
    /// </summary>
    private void OnCurrentAudioSourceChanged(object sender, CurrentAudioSourceChangedEventArgs args)
    {
        if (IsDisplayed)
        {
            BX.IL(RefreshAfterSourceChange);
        }
    }
    private void OnAlbumChanged(NEL album)
    {
        if (IsDisplayed)
        {
            BX.IL(RefreshAfterAlbumChange);
        }
    }
    private void OnTrackChanged(FEL track)
    {
        if (IsDisplayed)
        {
            BX.IL(RefreshAfterTrackChange);
        }
    }
    private void OnDurationChanged(object sender, DurationChangedEventArgs args)
    {
        if (IsDisplayed)
        {
            BX.IL(RefreshAfterDurationChange);
        }
    }
    private void OnAudioStateChanged(object sender, AudioStateChangedEventArgs args)
    {
        if (IsDisplayed)
        {
            BX.IL(RefreshAfterStateChange);
        }
    }
    /// <summary>
    /// The position is a fraction of the duration. For example, 0.25 with a Duration of 200000
    /// seeks to 50000. A duration of zero or less skips the seek.
    /// </summary>
    private void OnSeek(float position)
    {
        var
            duration = audioService.Duration;
        if (duration > 0)
        {
            audioService.UN((int)(position * duration));
        }
    }
    private void OnPlayerUpdated(object sender, EventArgs args)
    {
        if (IsDisplayed)
        {
            BX.IL(RefreshAfterPlayerUpdate);
        }
    }
    /// <summary>
    /// Returns true only when a new CKK was built. O uses that signal to reattach, because the
    /// existing containers still hold the old view.
    /// </summary>
    private bool EnsurePlayerView()
    {
        if (playerView == null || playerView.View.aje())
        {
            playerView = new CKK(Application.Context);

            return true;
        }
        return false;
    }
    /// <summary>
    /// With no active track, nothing is written and the view keeps its earlier values.
    /// </summary>
    private void UpdateTrackInfo()
    {
        if (playerView == null)
        {
            return;
        }
        var
            activeTrack = audioService.ActiveTrack;
        if (activeTrack != null)
        {


            string
                artist = string.Empty,
                title = string.Empty,
                image = string.Empty;
            // The empty initial strings are always replaced, because the callee must assign out
            // parameters.
            NDL.J(activeTrack, out artist, out title, out image);

            playerView.NN = audioService.MN;

            playerView.PN = artist;

            playerView.JN = title;

            playerView.IN = image;

            playerView.HL = activeTrack.IsSharable;

            playerView.VL = !WG.T(audioService.LK);

            // Only positive track numbers set AN; otherwise it keeps its previous text. For
            // example, TrackNr 3 in an album with Count 12 gives "3 of 12", and with no album at
            // all it gives "3 of ".
            if (activeTrack.TrackNr > 0)
            {
                var
                    album = activeTrack.Album ?? audioService.ActiveAlbum;

                playerView.AN = $"{activeTrack.TrackNr.ToString()} of {(album != null ? $"{album.Count}" : "")}";
            }
        }
    }
    /// <summary>
    /// Duration and JN are milliseconds. KN is the played fraction, so JN 30000 of Duration 120000
    /// gives 0.25.
    /// </summary>
    private void UpdateProgress()
    {
        if (playerView != null)
        {
            playerView.OL = audioService.YN;
            playerView.ZL = audioService.SN;
            playerView.TN = TimeSpan.FromMilliseconds(audioService.Duration);
            playerView.FN = TimeSpan.FromMilliseconds(audioService.JN);
            playerView.KN = audioService.JN / (float)audioService.Duration;
        }
    }
    /// <summary>
    /// Each flag only reports whether the matching service value is non-null.
    /// </summary>
    private void UpdateControls()
    {
        if (playerView != null)
        {
            playerView.GL = audioService.ActiveTrack != null;
            playerView.EL = audioService.PN != null;
            playerView.UL = audioService.AN != null;
        }
    }

    /// <summary>
    /// Centres WL within the band of playerView.View's measured height. For example, hBase 200 and
    /// h 80 give y = 100 - 40 = 60, so Y = MOL.XL - StatusBarHeight - 200 + 60. The same offset
    /// goes into both the window params and SetY.
    /// </summary>
    private void LayoutButtonContainer()
    {
        int
            hBase = playerView.View.MeasureHeight(MOL.ML),
            h = playerView.WL.MeasureHeight(ViewGroup.LayoutParams.WrapContent);
        var
            y = (int)((0.5 * hBase) - (0.5 * h));
        buttonLayoutParams = new WindowManagerLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent,
            WindowManagerTypes.Phone,
            WindowManagerFlags.NotFocusable | WindowManagerFlags.NotTouchModal,
            Format.Translucent)
        {
            Gravity = GravityFlags.Top | GravityFlags.Left,
            Y = (MOL.XL - UIManager.StatusBarHeight - hBase) + y

        };
        buttonContainer.LayoutParameters = buttonLayoutParams;
        buttonContainer.SetGravity(GravityFlags.Bottom);
        buttonContainer.SetY(MOL.XL - UIManager.StatusBarHeight - hBase + y);

    }
    /// <summary>
    /// Builds a container only when aje() on it is true. It adds each container to the content
    /// view, puts the player view in one and WL in the other, then starts T(400) on the view.
    /// </summary>
    private void AttachViews()
    {
        if (isAttached)
        {
            return;
        }
        // Set before any other work, so a nested call returns at once.
        isAttached = true;
        var
            created = EnsurePlayerView();
        if (buttonContainer.aje())
        {
            buttonContainer = new RelativeLayout(Application.Context);
            buttonContainer.SetGravity(GravityFlags.Bottom);
            buttonContainer.DrawingCacheEnabled = true;

            buttonContainer.Focusable = false;
            buttonContainer.Clickable = false;
            buttonContainer.Enabled = false;
            // This call creates buttonLayoutParams, so it must come before the AddView below that
            // uses them.
            LayoutButtonContainer();
            try
            {
                    (UIManager.ContentView as ViewGroup).AddView(buttonContainer, buttonLayoutParams);
            }
            catch (System.Exception e)
            {
                YK.QL("[NotificationEx] - AL : view is null - err : {0}", e.ToString());
            }

        }
        if (contentContainer.aje())
        {
            contentContainer = new RelativeLayout(Application.Context);
            contentContainer.SetGravity(GravityFlags.Bottom);
            contentContainer.DrawingCacheEnabled = true;

            contentContainer.Focusable = false;
            contentContainer.Clickable = false;
            contentContainer.Enabled = false;
            contentLayoutParams = new WindowManagerLayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent,
                    WindowManagerTypes.Phone,
                    WindowManagerFlags.NotFocusable | WindowManagerFlags.NotTouchModal,
                    Format.Translucent)
            {
                Gravity = GravityFlags.Left | GravityFlags.Bottom
            };
            contentContainer.LayoutParameters = contentLayoutParams;
            contentContainer.SetGravity(GravityFlags.Bottom);

            var
                h = playerView.View.MeasureHeight(MOL.ML);
            // The offset is MOL.XL minus the status bar and the measured view height. For example,
            // 1920 - 60 - 200 gives 1660.
            contentContainer.SetY(MOL.XL - UIManager.StatusBarHeight - h);


            try
            {
                    (UIManager.ContentView as ViewGroup).AddView(contentContainer, contentLayoutParams);
            }
            catch (System.Exception e)
            {
                YK.QL("[NotificationEx] - AL : view is null - err : {0}", e.ToString());
            }
        }

        var
            imageButton = playerView.WL.T<ImageButton>(0, 0, 0, 0);
        (playerView.WL.LayoutParameters as FrameLayout.LayoutParams).Gravity = GravityFlags.Left | GravityFlags.Top;
        // PL is tied to attachment rather than display: it is added here and removed in G.
        playerView.PL += audioService.KK;
        // WL starts Gone, and Collapse makes it visible.
        playerView.WL.Visibility = ViewStates.Gone;

        playerView.View.DrawingCacheEnabled = true;
        playerView.WL.DrawingCacheEnabled = true;

        var
            v = playerView.View.AddTo(contentContainer, int.MaxValue);


        var
                ib = playerView.WL.AddTo(buttonContainer, int.MaxValue);

        var
            animator = playerView.View.T(400);

        // Active exactly while attached; G and the reattach branch of O remove it.
        BX.C += OnKeyboardMayChange;

    }

    /// <summary>
    /// When never attached, this returns right after clearing IsDisplayed. Otherwise it drops the
    /// attachment-time handlers and leaves the container removal to DetachViews via BX.IL.
    /// </summary>
    public void G()
    {
        if (IsDisplayed)
        {
            UnsubscribeFromViewEvents();
            UnsubscribeFromAudioEvents();
        }
        IsDisplayed = false;
        if (!isAttached)
        {
            return;
        }
        isAttached = false;
        playerView.PL -= audioService.KK;
        BX.C -= OnKeyboardMayChange;
        BX.IL(DetachViews);

    }
    /// <summary>
    /// A changed host means the containers are only moved, and the rest of this call is skipped.
    /// Calling again while already displayed does nothing.
    /// </summary>
    public void O()
    {

        if (ReattachIfHostChanged())
        {
            return;
        }
        if (IsDisplayed)
        {
            return;
        }
        IsDisplayed = true;
        var
            viewV = EnsurePlayerView();

        SubscribeToViewEvents();
        SubscribeToAudioEvents();
        UpdateTrackInfo();
        UpdateControls();
        UpdateProgress();


        // A new player view (viewV true) is in neither container, so attachment runs again.
        // isAttached is cleared and the keyboard handler removed first, so AttachViews neither
        // returns early nor subscribes twice.
        if (!isAttached || viewV)
        {
            if (isAttached)
            {
                isAttached = false;
                BX.C -= OnKeyboardMayChange;
            }
            AttachViews();
        }
        else
        {
            ShowExpanded();
        }
    }

    /// <summary>
    /// Compares the current content view with contentContainer's parent. On a mismatch it removes
    /// both containers and re-adds them through T on the new host, then returns true.
    /// </summary>
    private bool ReattachIfHostChanged()
    {
        var
            view = UIManager.ContentView;
        if (view != null && contentContainer != null)
        {


            if (view != contentContainer.Parent)
            {

                var
                    removedContent = contentContainer.RemoveFromParent();
                var
                    removedButton = buttonContainer.RemoveFromParent();

                    (UIManager.ContentView as ViewGroup).T(contentContainer, buttonContainer);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Hides without detaching. The containers stay in place, so a later O can take the
    /// ShowExpanded path.
    /// </summary>
    public void Z()
    {
        if (!IsDisplayed)
        {
            return;
        }
        IsDisplayed = false;
        UnsubscribeFromViewEvents();
        UnsubscribeFromAudioEvents();
        Collapse();
    }
    private void ShowExpanded()
    {
        contentContainer.Visibility = ViewStates.Visible;
        buttonContainer.I();
        if (!buttonContainer.aje())
        {
            if (buttonContainer.Parent != null)
            {
                    (UIManager.ContentView as ViewGroup).UpdateViewLayout(buttonContainer, buttonContainer.LayoutParameters);
            }
        }
        AnimateVertical(-MOL.ML, 0, null, 500);
    }
    /// <summary>
    /// WL is made visible before the move so it can be seen while animating. OnCollapsed runs when
    /// the animation ends.
    /// </summary>
    private void Collapse()
    {
        playerView.WL.Visibility = ViewStates.Visible;
        AnimateVertical(0, -MOL.ML, OnCollapsed, 500);
    }
    /// <summary>
    /// Both views move at once, with WL kept MOL.ML below playerView.View. For example, with MOL.ML
    /// at 200 and a move from -200 to 0, View goes from -200 to 0 while WL goes from 0 to 200.
    /// </summary>
    private void AnimateVertical(int y0, int y1, System.Action onEnd = null, long duration = 500)
    {
        var
            q1 = MOL.ML;
        var
            dv = ObjectAnimator.OfFloat(playerView.View, "y", new float[]
            {
                y0,
                y1
            });
        var
            irv = ObjectAnimator.OfFloat(playerView.WL, "y", new float[]
            {
                q1 + y0,
                q1 + y1
            });
        var
            animatorSet = new AnimatorSet();
        animatorSet.PlayTogether(new Animator[]
        {
            dv,
            irv
        });
        animatorSet.SetDuration(duration);

        if (onEnd != null)
        {
            animatorSet.AddListener(new DTK(onEnd, null, null, null));
        }
        animatorSet.Start();
    }



    /// <summary>
    /// Source, album and track changes refresh all three parts. Duration, state and player updates
    /// refresh progress only.
    /// </summary>
    private void RefreshAfterSourceChange()
    {
        UpdateProgress();
        UpdateTrackInfo();
        UpdateControls();
    }



    private void RefreshAfterAlbumChange()
    {
        UpdateTrackInfo();
        UpdateControls();
        UpdateProgress();
    }


    private void RefreshAfterTrackChange()
    {
        UpdateTrackInfo();
        UpdateControls();
        UpdateProgress();
    }

    private void RefreshAfterDurationChange()
    {
        UpdateProgress();
    }

    private void RefreshAfterStateChange()
    {
        UpdateProgress();
    }

    private void RefreshAfterPlayerUpdate()
    {
        UpdateProgress();
    }


    /// <summary>
    /// For each container, it removes it after a 400 ms J fade when aje() on the matching view is
    /// false, and removes it at once otherwise. It then disposes each layout params object for
    /// which T() returns false.
    /// </summary>
    private void DetachViews()
    {
        if (!playerView.View.aje())
        {
            var
                animator = playerView.View.J(400, RemoveContentContainer);
        }
        else
        {
            try
            {
                var
                    removed = contentContainer.RemoveFromParent();
                }
                catch (System.Exception e)
                {

                    YK.QL("[NotificationEx] - BL:VF : view is null - err : {0}", e.ToString());

                }
            // Nulling the field makes the aje() check in AttachViews build a new container next
            // time.
            contentContainer.C();
            contentContainer = null;
        }
        if (!playerView.WL.aje())
        {

            var
                animator = playerView.WL.J(400, RemoveButtonContainer);
        }
        else
        {
            try
            {
                var
                    removed = buttonContainer.RemoveFromParent();
                }
                catch (System.Exception e)
                {
                    YK.QL("[NotificationEx] - BL:PG : view is null - err : {0}", e.ToString());

                }
            buttonContainer.C();
            buttonContainer = null;
        }
        // The params are Java-backed objects, so Dispose releases the managed handle. Nulling them
        // matches AttachViews, which creates new params together with each new container.
        if (!buttonLayoutParams.T())
        {
            (buttonLayoutParams as Java.Lang.Object).Dispose();
            buttonLayoutParams = null;
        }
        if (!contentLayoutParams.T())
        {
            (contentLayoutParams as Java.Lang.Object).Dispose();
            contentLayoutParams = null;
        }
    }

    /// <summary>
    /// Runs at the end of the fade. If O attached again meanwhile, isAttached is true and the
    /// container is left alone.
    /// </summary>
    private void RemoveContentContainer()
    {
        if (isAttached)
        {
            return;
        }
        try
        {
            var
                removed = contentContainer.RemoveFromParent();
        }
        catch (System.Exception e)
        {
            YK.QL("[NotificationEx] - CL:LG : view is null - err : {0}", e.ToString());

        }

        // Nulled so that the next AttachViews builds a new container.
        contentContainer.C();
        contentContainer = null;
    }

    /// <summary>
    /// Mirrors RemoveContentContainer for the button container, with the same isAttached check.
    /// </summary>
    private void RemoveButtonContainer()
    {
        if (isAttached)
        {
            return;
        }
        try
        {
            var
                removed = buttonContainer.RemoveFromParent();
        }
        catch (System.Exception e)
        {
            YK.QL("[NotificationEx] - RL:ZC : view is null - err : {0}", e.ToString());

        }

        buttonContainer.C();
        buttonContainer = null;
    }

    /// <summary>
    /// Hides the content container, calls Y on the button container and re-applies its window
    /// layout. Errors are logged rather than thrown, because this runs at the end of an animation.
    /// </summary>
    private void OnCollapsed()
    {
        try
        {
            if (!buttonContainer.aje())
            {

                if (buttonContainer.Parent != null)
                {

                    contentContainer.Visibility = ViewStates.Gone;

                    buttonContainer.Y();

                        (UIManager.ContentView as ViewGroup).UpdateViewLayout(buttonContainer, buttonContainer.LayoutParameters);
                }
            }
        }
        catch (System.Exception e)
        {
            YK.QL("[NotificationEx] - 'WL' UpdateViewLayout  - err : {0}", e.ToString());
        }
    }


}
}

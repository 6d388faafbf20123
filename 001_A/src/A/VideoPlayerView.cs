/*
 * Plays a video from a URL inside an Android VideoView, with a customised MediaController that can
 * switch between the inline layout and full screen. Setting ContentUrl loads the new path, and a
 * loading view covers the player until ObservableVideoView raises ReadyToPlay. At that point the
 * outer view either pauses or starts playback, seeks to a saved position, removes the loading view
 * and attaches the controller. Toggling full screen saves the playback position, the playing state
 * and three UIManager flags, then moves the video view between the inline container and a
 * full-screen container added to the root view. FullScreenMediaController adds a full-screen
 * button, slide animations, delayed hiding and Back-key handling.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using MediaPlayer = Android.Media.MediaPlayer;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
    internal sealed class VideoPlayerView : OH
    {
        /// <summary>
        /// Inline FrameLayout that fills this view and holds the video view and loading view. While
        /// not in full screen it also holds the controller on newer API levels.
        /// </summary>
        private FrameLayout _rootContainer;

        #region VideoView
        /// <summary>
        /// Created once in Initialize and moved between _rootContainer and the full-screen layout;
        /// its events drive the controller's KeepVisible state.
        /// </summary>
        private ObservableVideoView _videoView;

        /// <summary>
        /// A single controller instance is reused in both inline and full-screen modes and is never
        /// recreated.
        /// </summary>
        private FullScreenMediaController _mediaController;
        #endregion VideoView

        /// <summary>
        /// Null until the first EnterFullScreen creates it; afterwards it is kept and reused, only
        /// being detached from its parent on exit.
        /// </summary>
        private FrameLayout _fullScreenContainer;

        /// <summary>
        /// Together with the next two fields, holds the UIManager KeepScreenOn, FullScreen and
        /// AllowRotation values read on entering full screen, which ExitFullScreen writes back.
        /// </summary>
        private bool _savedHmDE;

        private bool _savedHmE;

        private bool _savedHmF;

        /// <summary>
        /// Position in milliseconds captured by ToggleFullScreen and reset to 0 by LoadVideo; the
        /// ReadyToPlay handler seeks to it.
        /// </summary>
        private int _savedPosition;

        /// <summary>
        /// Playing state captured at the last toggle; LoadVideo resets it to false so a new video
        /// follows the AutoPlay rules instead.
        /// </summary>
        private bool _wasPlaying;

        private bool _isFullScreen;

        private string _contentUrl;

        private EventHandler _contentUrlChanged;

        private bool _showControls;

        private bool _autoPlay;

        private bool _showFullScreenButton;

        /// <summary>
        /// This constructor does not call Initialize, so no child views exist and every method that
        /// dereferences them needs one of the other constructors.
        /// </summary>
        public VideoPlayerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public VideoPlayerView(Context context) : base(context) { Initialize(); }
        public VideoPlayerView(Context context, IControlDataBinding binding, Pelvedor.Style style) : base(context, binding, style) { Initialize(); }

        #region Public Properties
        /// <summary>
        /// Subscribers are combined or removed in a CompareExchange loop that retries until the
        /// field still holds the delegate read before the change, so concurrent add/remove calls do
        /// not lose each other's handler.
        /// </summary>
        internal event EventHandler ContentUrlChanged { add { var receiver = _contentUrlChanged; while (true) { var before = receiver; var after = (EventHandler)Delegate.Combine(before, value); receiver = Interlocked.CompareExchange(ref _contentUrlChanged, after, before); if ((object)receiver == (object)before) break; } } remove { var receiver = _contentUrlChanged; while (true) { var before = receiver; var after = (EventHandler)Delegate.Remove(before, value); receiver = Interlocked.CompareExchange(ref _contentUrlChanged, after, before); if ((object)receiver == (object)before) break; } } }
        #endregion Public Properties

        #region Private Properties
        #region Full Screen
        internal bool IsFullScreen
        {
            get
            {
                return _isFullScreen;
            }

            private set
            {
                _isFullScreen = value;
            }
        }
        #endregion Full Screen

        #region Video
        #region MediaPlayer
        internal string ContentUrl
        {
            get
            {
                return _contentUrl;
            }


            set
            {
                bool tfe;
                // The comparison ignores case: setting "A.mp4" when "a.mp4" is current counts as
                // no change, and nothing reloads. Null replacing null is also no change.
                tfe = string.Equals(_contentUrl, value, StringComparison.OrdinalIgnoreCase);
                if (!tfe)
                {
                    _contentUrl = value;
                    // Assigning a different value reloads the video before the ContentUrlChanged
                    // event is raised.
                    OnContentUrlChanged();
                }
            }
        }
        #endregion MediaPlayer

        #region MediaControllView
        internal bool AutoPlay
        {
            get
            {
                return _autoPlay;
            }


            set
            {
                // Each of these three setters reapplies every playback setting, so the order in
                // which they are set only matters for when ResumePlayback may run.
                _autoPlay = value; this.ApplyPlaybackSettings();
            }
        }
        internal bool ShowControls
        {
            get
            {
                return _showControls;
            }


            set
            {
                _showControls = value; this.ApplyPlaybackSettings();
            }
        }
        internal bool ShowFullScreenButton
        {
            get
            {
                return _showFullScreenButton;
            }


            set
            {
                _showFullScreenButton = value; this.ApplyPlaybackSettings();
            }
        }
        #endregion MediaControllView
        #endregion Video
        #endregion Private Properties

        #region Private Methods
        private void Initialize()
        {
            SetBackgroundColor(Color.Black);
            base.TDW(Android.Widget.Orientation.Vertical);
            SetGravity(GravityFlags.Center);
            // The root container fills this view both ways and is centred.
            LinearLayout.LayoutParams containerLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent) { Gravity = GravityFlags.Center };
            _rootContainer = new FrameLayout(Context);
            _rootContainer.LayoutParameters = containerLayoutParams;
            AddView(_rootContainer);
            // One LayoutParams instance is shared by the video view and the loading view, so both
            // fill the container.
            FrameLayout.LayoutParams videoLayoutParams = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent) { Gravity = GravityFlags.Center };
            _mediaController = new FullScreenMediaController(Context);
            // The controller spans the container's width, wraps its height and sits at the bottom.
            _mediaController.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.Bottom };
            // Both the full-screen button and, in full screen, the Back key raise FullScreenClick,
            // so both routes go through ToggleFullScreen.
            _mediaController.FullScreenClick += (sender, e) => ToggleFullScreen();
            _videoView = new ObservableVideoView(Context);
            _videoView.KeepScreenOn = true;
            bool hasFocus = _videoView.RequestFocus();
            _videoView.LayoutParameters = videoLayoutParams;
            SIV loadingView = new SIV(Context);
            loadingView.LayoutParameters = videoLayoutParams;
            AndroidExtensions.V(_rootContainer, new View[] { _videoView, loadingView });
            // Starting playback sets KeepVisible, which shows the controller for 5000 ms; pausing
            // or completing sets it false, which calls Show(0).
            _videoView.PlaybackStarted += (sender, e) => _mediaController.KeepVisible = true;
            _videoView.PlaybackPaused += (sender, e) => _mediaController.KeepVisible = false;
            _videoView.PlaybackCompleted += (sender, e) => _mediaController.KeepVisible = false;
            // Runs after OnPrepared for each newly loaded path. It stays paused only when the
            // video was not playing at the last toggle, controls are shown, AutoPlay is off and
            // the view is inline. Example: a fresh load with ShowControls true and AutoPlay false
            // pauses the Start that SetVideoPath issued; with AutoPlay true it starts and seeks to
            // 0.
            _videoView.ReadyToPlay += (sender, e) =>
            {
                if (!_wasPlaying && ShowControls && !AutoPlay && !IsFullScreen)
                {
                    _videoView.Pause();
                }
                else
                {
                    if (!_videoView.IsPlaying)
                    {
                        _videoView.Start();
                    }

                    // Seeking after starting restores the position captured by ToggleFullScreen;
                    // after a fresh load the position is 0.
                    _videoView.SeekTo(_savedPosition);
                }

                // The loading view is removed here, so it covers the video only until the first
                // preparation.
                _rootContainer.RemoveView(loadingView);
                // The controller is attached only once the player is prepared, so its progress and
                // duration refer to a loaded video.
                AttachMediaController();
            };
        }

        private void AttachMediaController()
        {
            // Passing null when ShowControls is false detaches any controller from the video view.
            _videoView.SetMediaController(ShowControls ? _mediaController : null); if (ShowControls)
            {
                // On API levels above 15 the controller is also added to the current container,
                // the full-screen one or the inline one, so it stays inside the visible layout.
                if (Build.VERSION.SdkInt > BuildVersionCodes.IceCreamSandwichMr1)
                {
                    FullScreenMediaController attachedController = AndroidExtensions.AddTo<FullScreenMediaController>(_mediaController, IsFullScreen ? _fullScreenContainer : _rootContainer, int.MaxValue);
                }

                _mediaController.Show();
            }
        }
        #region Action
        public void PauseVideo()
        {
            // Pausing goes through the ObservableVideoView override, so PlaybackPaused fires and
            // the controller stops being kept visible.
            AndroidExtensions.NotDisposed<ObservableVideoView>(_videoView, a => a.Pause());
        }
        #endregion Action

        #region Event
        /// <summary>
        /// Any touch shows the controller. Returning false leaves the event unconsumed, so this
        /// view does not receive the rest of that gesture.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            _mediaController.Show(); return false;
        }
        #endregion Event
        #endregion Private Methods

        #region Fullscreen
        /// <summary>
        /// Returns early when the aje check holds for this view, the controller or the video view.
        /// Otherwise it flips the mode and reattaches the controller to whichever container now
        /// holds the video.
        /// </summary>
        public void ToggleFullScreen()
        {
            if (AndroidExtensions.aje(this) || AndroidExtensions.aje(_mediaController) || AndroidExtensions.aje(_videoView))
            {
                return;
            }

            // Position and playing state are captured before the video view is moved, because
            // moving it leads to a new ReadyToPlay that reads them.
            _mediaController.KeepVisible = false; _savedPosition = _videoView.CurrentPosition; _wasPlaying = _videoView.IsPlaying; if (IsFullScreen)
            {
                ExitFullScreen();
            }
            else
            {
                EnterFullScreen();
            }

            AttachMediaController();
        }

        /// <summary>
        /// Does nothing when already in full screen, so a second call cannot overwrite the saved
        /// UIManager values with full-screen ones.
        /// </summary>
        public void EnterFullScreen()
        {
            if (IsFullScreen || AndroidExtensions.aje(this))
            {
                return;
            }

            // The three UIManager values are saved before being overwritten so ExitFullScreen can
            // restore the state from before entering.
            _savedHmDE = UIManager.KeepScreenOn; _savedHmE = UIManager.FullScreen; _savedHmF = UIManager.AllowRotation; try
            {
                // Every existing child of the root view is hidden first; the full-screen container
                // is added afterwards and so stays visible.
                UIManager.KeepScreenOn = true; UIManager.FullScreen = true; UIManager.AllowRotation = true; var rootView = RootView as ViewGroup; AndroidExtensions.ForEachChild(rootView, a => a.Visibility = ViewStates.Gone);
                // The container is created only once and kept for later entries.
                if (_fullScreenContainer == null)
                {
                    _fullScreenContainer = new FrameLayout(Context);
                    _fullScreenContainer.SetBackgroundColor(Color.Black);
                    AndroidExtensions.aix(_fullScreenContainer, true, true);
                }

                // A new centred LinearLayout is built on each entry, and the video view is moved
                // into it with LinearLayout params. Root-view touches show the controller, and
                // both IsFullScreen flags are set only after all views are placed.
                _fullScreenContainer.Visibility = ViewStates.Visible; _videoView.Visibility = ViewStates.Visible; FrameLayout rootContainer = AndroidExtensions.AddTo<FrameLayout>(_fullScreenContainer, RootView as ViewGroup, int.MaxValue); LinearLayout middleContainer = new LinearLayout(Context); middleContainer.SetGravity(GravityFlags.Center); var addedMiddleContainer = AndroidExtensions.AddTo<LinearLayout>(middleContainer, _fullScreenContainer, int.MaxValue); _videoView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent) { Gravity = GravityFlags.Center }; var addedVideoView = AndroidExtensions.AddTo<ObservableVideoView>(_videoView, middleContainer, int.MaxValue); RootView.Touch += OnRootViewTouch; IsFullScreen = true; _mediaController.IsFullScreen = true;
            }
            catch (Exception ex)
            {
                // Any exception is passed to AndroidExtensions.Debug and not rethrown, so the
                // caller sees no failure.
                AndroidExtensions.Debug(ex, (string)null, true, false);
            }
        }

        /// <summary>
        /// Subscribed to RootView.Touch only while in full screen.
        /// </summary>
        private void OnRootViewTouch(object sender, EventArgs e)
        {
            _mediaController.Show();
        }

        /// <summary>
        /// Does nothing unless in full screen. The video view goes back to the inline FrameLayout
        /// with FrameLayout params, since the LinearLayout params from full screen do not match
        /// that parent.
        /// </summary>
        public void ExitFullScreen()
        {
            if (!IsFullScreen || AndroidExtensions.aje(this))
            {
                return;
            }

            if (!AndroidExtensions.aje(_videoView))
            {
                _videoView.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent) { Gravity = GravityFlags.Center }; var addedVideoView = AndroidExtensions.AddTo<ObservableVideoView>(_videoView, _rootContainer, int.MaxValue);
            }

            if (!AndroidExtensions.aje(_fullScreenContainer))
            {
                // Every child of the full-screen container except the reused controller is passed
                // to AndroidExtensions.O. The container itself is detached but kept in the field
                // for the next entry.
                AndroidExtensions.ForEachChild(_fullScreenContainer, a => { if (a != _mediaController) AndroidExtensions.O(a); }); var removedContainer = AndroidExtensions.RemoveFromParent<FrameLayout>(_fullScreenContainer);
            }

            // Restores the saved UIManager values, makes every root child visible again and
            // unsubscribes the root touch handler before clearing both full-screen flags.
            UIManager.KeepScreenOn = _savedHmDE; UIManager.FullScreen = _savedHmE; UIManager.AllowRotation = _savedHmF; AndroidExtensions.ForEachChild(RootView as ViewGroup, a => a.Visibility = ViewStates.Visible); RootView.Touch -= OnRootViewTouch; IsFullScreen = false; _mediaController.IsFullScreen = false;
        }
        #endregion Fullscreen

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Hide(0) slides the controller out at once. The root touch handler is detached
                // through NotDestroyed before the child views are passed to O.
                _mediaController.Hide(0); AndroidExtensions.NotDestroyed<View>(RootView, new Action<View>(DetachRootViewTouch));
                AndroidExtensions.O(_rootContainer); AndroidExtensions.O(_videoView); AndroidExtensions.O(_mediaController); AndroidExtensions.O(_fullScreenContainer);
            }

            base.Dispose(disposing);
        }

        private void DetachRootViewTouch(View view)
        {
            view.Touch -= OnRootViewTouch;
        }
        #endregion Dispose
        #region Video
        /// <summary>
        /// Loading first means subscribers to ContentUrlChanged see the new path already set on the
        /// video view.
        /// </summary>
        private void OnContentUrlChanged()
        {
            LoadVideo();
            HTE.I(_contentUrlChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Stops any current playback and clears the saved position and playing state, so the new
        /// video's ReadyToPlay starts from 0 instead of a stale toggle position.
        /// </summary>
        private void LoadVideo()
        {
            if (_videoView != null)
            {
                if (_videoView.IsPlaying)
                {
                    _videoView.StopPlayback();
                }

                _savedPosition = 0;
                _wasPlaying = false;
                // The SetVideoPath override clears IsInitialized and calls Start before the player
                // is prepared.
                _videoView.SetVideoPath(ContentUrl);
            }
        }

        /// <summary>
        /// Updates the full-screen button's visibility. It resumes only when AutoPlay is on and the
        /// player is already prepared but not playing; before preparation the ReadyToPlay handler
        /// applies AutoPlay. Turning AutoPlay off does not pause.
        /// </summary>
        private void ApplyPlaybackSettings()
        {
            if (_videoView != null)
            {
                _mediaController.IsBottomButtonShown = ShowFullScreenButton; if (AutoPlay)
                {
                    if (_videoView.IsInitialized)
                    {
                        if (!_videoView.IsPlaying)
                        {
                            _videoView.ResumePlayback();
                        }
                    }
                }
            }
        }
        #endregion Video

        #region Child Classes
        #region ObservableVideoView
        /// <summary>
        /// Registers itself as completion and prepared listener only in the Context constructor;
        /// the JNI constructor registers neither.
        /// </summary>
        internal sealed class ObservableVideoView : VideoView, MediaPlayer.IOnCompletionListener, global::Android.Runtime.IJavaObject, IDisposable, MediaPlayer.IOnPreparedListener
        {
            private EventHandler _readyToPlay;

            private EventHandler _playbackStarted;

            private EventHandler _playbackPaused;

            private EventHandler _playbackCompleted;

            /// <summary>
            /// True from OnPrepared until the next SetVideoPath.
            /// </summary>
            private bool _isInitialized;

            #region Constructors
            internal ObservableVideoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal ObservableVideoView(Context context) : base(context) { SetOnCompletionListener(this); SetOnPreparedListener(this); }
            #endregion Constructors

            internal event EventHandler ReadyToPlay { add { var receiver = _readyToPlay; while (true) { var before = receiver; var after = (EventHandler)Delegate.Combine(before, value); receiver = Interlocked.CompareExchange(ref _readyToPlay, after, before); if ((object)receiver == (object)before) break; } } remove { var receiver = _readyToPlay; while (true) { var before = receiver; var after = (EventHandler)Delegate.Remove(before, value); receiver = Interlocked.CompareExchange(ref _readyToPlay, after, before); if ((object)receiver == (object)before) break; } } }
            internal event EventHandler PlaybackStarted { add { var receiver = _playbackStarted; while (true) { var before = receiver; var after = (EventHandler)Delegate.Combine(before, value); receiver = Interlocked.CompareExchange(ref _playbackStarted, after, before); if ((object)receiver == (object)before) break; } } remove { var receiver = _playbackStarted; while (true) { var before = receiver; var after = (EventHandler)Delegate.Remove(before, value); receiver = Interlocked.CompareExchange(ref _playbackStarted, after, before); if ((object)receiver == (object)before) break; } } }
            internal event EventHandler PlaybackPaused { add { var receiver = _playbackPaused; while (true) { var before = receiver; var after = (EventHandler)Delegate.Combine(before, value); receiver = Interlocked.CompareExchange(ref _playbackPaused, after, before); if ((object)receiver == (object)before) break; } } remove { var receiver = _playbackPaused; while (true) { var before = receiver; var after = (EventHandler)Delegate.Remove(before, value); receiver = Interlocked.CompareExchange(ref _playbackPaused, after, before); if ((object)receiver == (object)before) break; } } }
            internal event EventHandler PlaybackCompleted { add { var receiver = _playbackCompleted; while (true) { var before = receiver; var after = (EventHandler)Delegate.Combine(before, value); receiver = Interlocked.CompareExchange(ref _playbackCompleted, after, before); if ((object)receiver == (object)before) break; } } remove { var receiver = _playbackCompleted; while (true) { var before = receiver; var after = (EventHandler)Delegate.Remove(before, value); receiver = Interlocked.CompareExchange(ref _playbackCompleted, after, before); if ((object)receiver == (object)before) break; } } }
            internal bool IsInitialized
            {
                get
                {
                    return _isInitialized;
                }


                private set
                {
                    _isInitialized = value;
                }
            }
            #region Commands
            /// <summary>
            /// PlaybackStarted is raised only when prepared, so the Start call made inside
            /// SetVideoPath raises nothing.
            /// </summary>
            public override void Start()
            {
                base.Start(); if (IsInitialized)
                {
                    AX.I(_playbackStarted, this, (Func<EventArgs>)null);
                }
            }

            /// <summary>
            /// Unlike Start, Resume always raises PlaybackStarted, whether or not the player is
            /// prepared.
            /// </summary>
            public override void Resume()
            {
                base.Resume(); AX.I(_playbackStarted, this, (Func<EventArgs>)null);
            }

            /// <summary>
            /// Throws when the player is not yet prepared; ApplyPlaybackSettings checks
            /// IsInitialized before calling this.
            /// </summary>
            public void ResumePlayback()
            {
                if (!IsInitialized)
                {
                    throw new Exception("can't resume if not initialized");
                }

                Resume();
            }

            public override void Pause()
            {
                base.Pause(); AX.I(_playbackPaused, this, (Func<EventArgs>)null);
            }
            #endregion Commands

            #region Event Handler
            public void OnCompletion(MediaPlayer mp)
            {
                AX.I(_playbackCompleted, this, (Func<EventArgs>)null);
            }
            public void OnPrepared(MediaPlayer mp)
            {
                // IsInitialized is set before ReadyToPlay is raised, so its handlers may call
                // ResumePlayback. The raise is handed to HM.QE with 10 rather than called
                // directly.
                IsInitialized = true; HM.QE(new Action(RaiseReadyToPlay), 10L);
            }
            #endregion Event Handler

            #region Video
            public override void SetVideoPath(string path)
            {
                // IsInitialized is cleared before the new path is set, so Start here raises no
                // PlaybackStarted until OnPrepared runs.
                IsInitialized = false; base.SetVideoPath(path); this.Start();
            }
            #endregion Video
            #region Dispose
            /// <summary>
            /// Each event delegate is passed to KHE.J and then set to null, so no handler is raised
            /// after disposal.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    KHE.J(_readyToPlay);
                    KHE.J(_playbackStarted);
                    KHE.J(_playbackPaused);
                    KHE.J(_playbackCompleted);
                    _readyToPlay = null;
                    _playbackStarted = null;
                    _playbackPaused = null;
                    _playbackCompleted = null;
                }

                base.Dispose(disposing);
            }
            #endregion Dispose
            #region Proccessors
            private void RaiseReadyToPlay()
            {
                AX.I(_readyToPlay, this, (Func<EventArgs>)null);
            }
            #endregion Proccessors
        }
        #endregion ObservableVideoView

        #region FullScreenMediaController
        /// <summary>
        /// MediaController subclass that adds a full-screen button, slide-in and slide-out
        /// animations, a KeepVisible mode, delayed hiding and Back-key handling.
        /// </summary>
        private sealed class FullScreenMediaController : MediaController
        {
            /// <summary>
            /// Resource ids passed to IC.Q to build the open and close icons.
            /// </summary>
            private const int OpenScreenDrawableId = 2130837640;

            private const int CloseScreenDrawableId = 2130837641;

            private EventHandler _fullScreenClick;

            private bool _isFullScreen;

            private bool _keepVisible;

            private bool _isBottomButtonShown;

            private Button _fullScreenButton;

            private Drawable _openIcon;

            private Drawable _closeIcon;

            /// <summary>
            /// Holds the result of DBE.J for a pending nonzero-delay hide; each Hide(int) call
            /// clears it first.
            /// </summary>
            private SBE _delayedHide;

            /// <summary>
            /// The running slide animation; it is cancelled before a new one starts so two slides
            /// never animate translationY at once.
            /// </summary>
            private global::Com.NineOldAndroids.Animations.ObjectAnimator _animator;

            #region Constructors
            public FullScreenMediaController(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }
            public FullScreenMediaController(Context context)
                : base(context)
            {
            }
            public FullScreenMediaController(Context context, IAttributeSet attrs)
                : base(context, attrs)
            {
            }
            public FullScreenMediaController(Context context, bool useFastForward)
                : base(context, useFastForward)
            {
            }
            #endregion Constructors
            #region Public Properties
            internal event EventHandler FullScreenClick { add { var receiver = _fullScreenClick; while (true) { var before = receiver; var after = (EventHandler)Delegate.Combine(before, value); receiver = Interlocked.CompareExchange(ref _fullScreenClick, after, before); if ((object)receiver == (object)before) break; } } remove { var receiver = _fullScreenClick; while (true) { var before = receiver; var after = (EventHandler)Delegate.Remove(before, value); receiver = Interlocked.CompareExchange(ref _fullScreenClick, after, before); if ((object)receiver == (object)before) break; } } }
            #endregion Public Properties

            #region Private Properties
            #region Keep Visible
            internal bool KeepVisible
            {
                get
                {
                    return _keepVisible;
                }


                set
                {
                    // True shows the controller for 5000 ms; false calls Show(0), which for a
                    // MediaController means shown until hidden explicitly.
                    _keepVisible = value; if (value)
                    {
                        Show(5000);
                    }
                    else
                    {
                        Show(0);
                    }
                }
            }
            #endregion Keep Visible

            #region Is Full Screen
            internal bool IsFullScreen
            {
                get
                {
                    return _isFullScreen;
                }


                set
                {
                    _isFullScreen = value;
                    // Swaps the button background between the close and open icons; before
                    // SetAnchorView creates the button, only the flag is stored.
                    AndroidExtensions.NotDestroyed<Button>(_fullScreenButton, a => a.SetBackgroundDrawable(value ? _closeIcon : _openIcon));
                }
            }
            #endregion Is Full Screen

            #region Is Bottom Button Shown
            internal bool IsBottomButtonShown
            {
                get
                {
                    return _isBottomButtonShown;
                }


                set
                {
                    // Also applied in SetAnchorView when the button is created, so a value set
                    // earlier still takes effect.
                    _isBottomButtonShown = value; View button = AndroidExtensions.NotDestroyed<Button, View>(_fullScreenButton, a => AndroidExtensions.V(a, value, false));
                }
            }
            #endregion Is Bottom Button Shown
            #endregion Private Properties
            #region Public Methods
            #region MediaController Members
            /// <summary>
            /// Builds each icon and the button only when needed and keeps them, but adds the button
            /// to this controller on every anchor call. The button is 50 by 50 pixels at the bottom
            /// right, with a 40-pixel right margin and a 155-pixel bottom margin.
            /// </summary>
            public override void SetAnchorView(View view)
            {
                base.SetAnchorView(view);
                if (AndroidExtensions.V((Java.Lang.Object)_openIcon))
                {
                    _openIcon = IC.Q((Pelvedor.Style)null, OpenScreenDrawableId, Color.DarkGray, Color.White);
                }

                if (AndroidExtensions.V((Java.Lang.Object)_closeIcon))
                {
                    _closeIcon = IC.Q((Pelvedor.Style)null, CloseScreenDrawableId, Color.DarkGray, Color.White);
                }

                if (AndroidExtensions.aje(_fullScreenButton))
                {
                    _fullScreenButton = new Button(Context); _fullScreenButton.SetBackgroundDrawable(IsFullScreen ? _closeIcon : _openIcon); _fullScreenButton.RefreshDrawableState(); AndroidExtensions.V(_fullScreenButton, _isBottomButtonShown, false); FrameLayout.LayoutParams rightImageLayoutParams = new FrameLayout.LayoutParams(50, 50) { Gravity = GravityFlags.Bottom | GravityFlags.Right }; rightImageLayoutParams.SetMargins(0, 0, 40, 155); _fullScreenButton.LayoutParameters = rightImageLayoutParams; _fullScreenButton.Click += OnFullScreenButtonClick;
                }

                Button addedButton = AndroidExtensions.AddTo<Button>(_fullScreenButton, this, int.MaxValue);
            }
            void OnFullScreenButtonClick(object sender, EventArgs e) { AX.I(_fullScreenClick, this, (Func<EventArgs>)null); }

            public override void SetMediaPlayer(global::Android.Widget.MediaController.IMediaPlayerControl player)
            {
                // Shows the controller as soon as a player is wired in.
                base.SetMediaPlayer(player); Show();
            }
            public override void Show(int timeout)
            {
                // Focus is requested so DispatchKeyEvent receives the Back key, and the slide-in
                // starts before the base class shows the controller.
                bool isRequestFocus = RequestFocus(); SlideIn(); base.Show(timeout);
            }

            /// <summary>
            /// With KeepVisible true this hides at once through Hide(0); otherwise it calls Show(0)
            /// and the controller stays shown.
            /// </summary>
            public override void Hide()
            {
                if (KeepVisible)
                {
                    this.Hide(0);
                }
                else
                {
                    Show(0);
                }
            }
            #endregion MediaController Members
            #region Hide
            /// <summary>
            /// A zero delay slides out, then calls base Hide only when Context is an Activity that
            /// is neither finishing nor destroyed, passing any exception to MV.X. A nonzero delay
            /// schedules the parameterless Hide, which then follows the KeepVisible branch; for
            /// example Hide(500) with KeepVisible false ends in Show(0).
            /// </summary>
            public void Hide(int delay)
            {
                if (_delayedHide != null) { _delayedHide.V(); _delayedHide = null; }
                if (AndroidExtensions.aje(this)) return; if (delay == 0)
                {
                    SlideOut(); var activity = AndroidExtensions.V((Java.Lang.Object)Context) ? null : Context as Activity; if (activity != null && !activity.IsFinishing && !activity.IsDestroyed)
                    {
                        try
                        {
                            base.Hide();
                        }
                        catch (Exception ex)
                        {
                            MV.X(ex);
                        }
                    }
                }
                else
                {
                    _delayedHide = DBE.J(delay, new Action(Hide));
                }
            }
            #endregion Hide
            #endregion Public Methods
            #region Animation
            private void SlideIn()
            {
                if (_animator != null) { _animator.Cancel(); }
                // Animates translationY from its current value to 0 over 250 ms, so an interrupted
                // slide-out reverses from where it stopped.
                _animator = global::Com.NineOldAndroids.Animations.ObjectAnimator.OfFloat(this, "translationY", AndroidExtensions.Get_TranslationY(this), 0.0f); _animator.SetDuration(250).Start();
            }
            private void SlideOut()
            {
                if (_animator != null) { _animator.Cancel(); }
                // Animates translationY to the controller's own height over 250 ms, moving it down
                // by that height.
                _animator = global::Com.NineOldAndroids.Animations.ObjectAnimator.OfFloat(this, "translationY", AndroidExtensions.Get_TranslationY(this), this.Height); _animator.SetDuration(250).Start();
            }
            #endregion Animation
            #region Event Handler
            public override bool DispatchKeyEvent(KeyEvent e)
            {
                // Only the Back key's up event is handled, and it is always consumed. In full
                // screen it raises FullScreenClick so the outer view exits full screen; otherwise
                // it calls HM.QE with null arguments.
                if (e.KeyCode == Keycode.Back && e.Action == KeyEventActions.Up)
                {
                    if (IsFullScreen)
                    {
                        AX.I(_fullScreenClick, this, (Func<EventArgs>)null);
                    }
                    else
                    {
                        HM.QE((FQE)null, (Activity)null, false);
                    }

                    return true;
                }

                return base.DispatchKeyEvent(e);
            }
            #endregion Event Handler

            #region Dispose
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // Clears the click subscribers and detaches the button handler, so a disposed
                    // controller raises no FullScreenClick.
                    KHE.J(_fullScreenClick);
                    _fullScreenClick = null;
                    if (_fullScreenButton != null)
                    {
                        _fullScreenButton.Click -= OnFullScreenButtonClick;
                    }
                }

                base.Dispose(disposing);
            }
            #endregion Dispose
        }
        #endregion FullScreenMediaController
        #endregion Child Classes
    }
}

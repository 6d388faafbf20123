/*
 * Embeds a video view in a vertical layout that plays a file path with an optional on-screen
 * controller and can move the video into a layer covering the whole window. Setting VideoPath
 * stops playback, clears the saved position and loads the new path. When the nested VideoViewSlim
 * is prepared it raises Loaded, whose handler pauses or starts and seeks, removes the overlay and
 * attaches the controller. ToggleFullScreen saves position and playing state, moves the video
 * between the inline container and a root-level FrameLayout, then reattaches the controller. The
 * video's Started, Paused and Completed events switch PlayerController.AutoHide, which sets how
 * long the controller stays visible.
 */
using System;
using A;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.NineOldAndroids.Animations;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Pelvedor
{
	internal sealed class MediaPlayer : KU
	{
		/// <summary>
		/// Inline parent of the video view and, until the first Loaded, of the overlay.
		/// </summary>
		private FrameLayout container;
		private VideoViewSlim videoView;
		private PlayerController controller;
		private FrameLayout fullScreenLayout;
		/// <summary>
		/// Values of WK.NT, WK.e_ and WK.f_ saved by ShowFullScreen and written back by
		/// HideFullScreen.
		/// </summary>
		private bool previousNT;
		private bool previousE;
		private bool previousF;
		/// <summary>
		/// Playback position and playing state saved before a view move or cleared by LoadVideo;
		/// the Loaded handler reads both.
		/// </summary>
		private int position;
		private bool wasPlaying;
		private bool fullScreen;
		private string videoPath;
		private bool showControls;
		private bool autoPlay;
		private bool allowFullScreen;

		/// <summary>
		/// Skips Initialize, so none of the child views or handlers are created for an instance
		/// built this way.
		/// </summary>
		public MediaPlayer(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) : base(intPtr, jniHandleOwnership)
		{
		}

		public MediaPlayer(Context context) : base(context)
		{
			Initialize();
		}

		public MediaPlayer(Context context, IControlDataBinding binding, Style style) : base(context, binding, style)
		{
			Initialize();
		}

		internal bool IsFullScreen
		{
			get
			{
				return fullScreen;
			}
			private set
			{
				fullScreen = value;
			}
		}

		private void Initialize()
		{
			SetBackgroundColor(Color.Black);
			base.ZJC(Orientation.Vertical);
			SetGravity(GravityFlags.Center);
			// Both layout params use -1 (MATCH_PARENT), so the container fills this view and the
			// video fills the container.
			var linearLayoutParam = new LinearLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };
			container = new FrameLayout(Context);
			container.LayoutParameters = linearLayoutParam;
			AddView(container);
			var frameLayoutParam = new FrameLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };
			controller = new PlayerController(Context);
			// Full width, wrap-content height, pinned to the bottom; the controller is only placed
			// in a parent later by AttachController.
			controller.LayoutParameters = new FrameLayout.LayoutParams(-1, -2) { Gravity = GravityFlags.Bottom };
			controller.FullScreenRequested += (sender, e) => ToggleFullScreen();
			videoView = new VideoViewSlim(Context);
			videoView.KeepScreenOn = true;
			videoView.RequestFocus();
			videoView.LayoutParameters = frameLayoutParam;
			var overlay = new NBF(Context);
			overlay.LayoutParameters = frameLayoutParam;
			// The overlay sits on top of the video until the first Loaded removes it.
			AndroidExtensions.D(container, new View[] { videoView, overlay });
			videoView.Started += (sender, e) => controller.AutoHide = true;
			videoView.Paused += (sender, e) => controller.AutoHide = false;
			videoView.Completed += (sender, e) => controller.AutoHide = false;
			videoView.Loaded += (sender, e) =>
			{
				// Stays paused only when the video was not playing before, controls are shown,
				// autoplay is off and the player is inline; otherwise playback starts and jumps
				// back to the saved position, for example 0 after LoadVideo or the value saved by
				// ToggleFullScreen.
				if (!wasPlaying && ShowControls && !AutoPlay && !IsFullScreen)
				{
					videoView.Pause();
				}
				else
				{
					if (!videoView.IsPlaying)
					{
						videoView.Start();
					}
					videoView.SeekTo(position);
				}
				container.RemoveView(overlay);
				AttachController();
			};
		}

		private void AttachController()
		{
			// With ShowControls false the video gets no media controller, so nothing is shown.
			videoView.SetMediaController(ShowControls ? controller : null);
			if (ShowControls)
			{
				// SDK 16 and above also pass the controller to AddTo with the layer that holds the
				// video: fullScreenLayout in full screen, container otherwise.
				if ((int)Build.VERSION.SdkInt > 15)
				{
					AndroidExtensions.AddTo<PlayerController>(controller, IsFullScreen ? fullScreenLayout : container, int.MaxValue);
				}
				controller.Show();
			}
		}

		public void PauseVideo()
		{
			AndroidExtensions.NotDisposed<VideoViewSlim>(videoView, e => e.Pause());
		}

		/// <summary>
		/// Any touch shows the controller; returning false leaves the event unconsumed.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			controller.Show();
			return false;
		}

		public void ToggleFullScreen()
		{
			// Does nothing if aje reports true for this view, the controller or the video view.
			if (AndroidExtensions.aje(this) || AndroidExtensions.aje(controller) || AndroidExtensions.aje(videoView))
			{
				return;
			}
			// Turning AutoHide off calls Show(0), keeping the controller up during the switch.
			controller.AutoHide = false;
			// Saved before the video view is moved so the Loaded handler can restore where
			// playback was and whether it ran.
			position = videoView.CurrentPosition;
			wasPlaying = videoView.IsPlaying;
			if (IsFullScreen)
			{
				HideFullScreen();
			}
			else
			{
				ShowFullScreen();
			}
			// Runs after the switch so the controller goes into the parent that now holds the
			// video.
			AttachController();
		}

		public void ShowFullScreen()
		{
			if (IsFullScreen || AndroidExtensions.aje(this))
			{
				return;
			}
			// Saved before being overwritten so HideFullScreen can restore the previous values.
			previousNT = WK.NT;
			previousE = WK.e_;
			previousF = WK.f_;
			try
			{
				WK.NT = true;
				WK.e_ = true;
				WK.f_ = true;
				// Hides every existing child of the root view; fullScreenLayout is added after
				// this loop, so it stays visible.
				AndroidExtensions.ForEachChild(RootView as ViewGroup, child => child.Visibility = ViewStates.Gone);
				// Created once and reused on later entries into full screen.
				if (fullScreenLayout == null)
				{
					fullScreenLayout = new FrameLayout(Context);
					fullScreenLayout.SetBackgroundColor(Color.Black);
					AndroidExtensions.aix(fullScreenLayout, true, true);
				}
				fullScreenLayout.Visibility = ViewStates.Visible;
				videoView.Visibility = ViewStates.Visible;
				// create full screen view
				AndroidExtensions.AddTo<FrameLayout>(fullScreenLayout, RootView as ViewGroup, int.MaxValue);
				// A new centring LinearLayout is made on each entry and holds the video inside
				// fullScreenLayout.
				var linearView = new LinearLayout(Context);
				linearView.SetGravity(GravityFlags.Center);
				AndroidExtensions.AddTo<LinearLayout>(linearView, fullScreenLayout, int.MaxValue); // inner view
				videoView.LayoutParameters = new LinearLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };
				AndroidExtensions.AddTo<VideoViewSlim>(videoView, linearView, int.MaxValue);
				// While in full screen, a touch anywhere on the root shows the controller.
				RootView.Touch += OnRootViewTouch;
				IsFullScreen = true;
				controller.IsFullScreen = true;
			}
			catch (Exception exception)
			{
				// If a step throws, the exception goes to Debug and IsFullScreen is left false.
				AndroidExtensions.Debug(exception, null, true, false);
			}
		}

		private void OnRootViewTouch(object sender, EventArgs e)
		{
			controller.Show();
		}

		public void HideFullScreen()
		{
			if (!IsFullScreen || AndroidExtensions.aje(this))
			{
				return;
			}
			if (!AndroidExtensions.aje(videoView))
			{
				// Back in the container the video needs FrameLayout params again, because full
				// screen gave it LinearLayout params.
				videoView.LayoutParameters = new FrameLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };
				AndroidExtensions.AddTo<VideoViewSlim>(videoView, container, int.MaxValue);
			}
			if (!AndroidExtensions.aje(fullScreenLayout))
			{
				// Every child except the controller is passed to X before fullScreenLayout leaves
				// the root; the controller is kept because AttachController reuses it.
				AndroidExtensions.ForEachChild(fullScreenLayout, child => { if (child != controller) AndroidExtensions.X(child); });
				AndroidExtensions.RemoveFromParent<FrameLayout>(fullScreenLayout);
			}
			WK.NT = previousNT;
			WK.e_ = previousE;
			WK.f_ = previousF;
			// Reverses the hiding done in ShowFullScreen.
			AndroidExtensions.ForEachChild(RootView as ViewGroup, child => child.Visibility = ViewStates.Visible);
			RootView.Touch -= OnRootViewTouch;
			IsFullScreen = false;
			controller.IsFullScreen = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Hide(0) hides at once rather than scheduling a timer.
				controller.Hide(0);
				AndroidExtensions.NotDestroyed<View>(RootView, DetachRootTouch);
				AndroidExtensions.X(container);
				AndroidExtensions.X(videoView);
				AndroidExtensions.X(controller);
				AndroidExtensions.X(fullScreenLayout);
			}
			base.Dispose(disposing);
		}

		internal string VideoPath
		{
			get
			{
				return videoPath;
			}
			set
			{
				// Comparison ignores case, so a path differing only in letter case does not
				// reload; null to null also counts as equal.
				if (string.Equals(videoPath, value, StringComparison.OrdinalIgnoreCase))
				{
					return;
				}
				videoPath = value;
				OnVideoPathChanged();
			}
		}

		internal bool AutoPlay
		{
			get
			{
				return autoPlay;
			}
			set
			{
				autoPlay = value;
				UpdatePlayback();
			}
		}

		internal bool ShowControls
		{
			get
			{
				return showControls;
			}
			set
			{
				showControls = value;
				UpdatePlayback();
			}
		}

		internal bool AllowFullScreen
		{
			get
			{
				return allowFullScreen;
			}
			set
			{
				allowFullScreen = value;
				UpdatePlayback();
			}
		}

		internal event EventHandler VideoPathChanged;

		private void OnVideoPathChanged()
		{
			LoadVideo();
			MWT.T(VideoPathChanged, this, EventArgs.Empty);
		}

		private void LoadVideo()
		{
			if (videoView != null)
			{
				if (videoView.IsPlaying)
				{
					videoView.StopPlayback();
				}
				// A new video begins at 0 and counts as not playing before, so Loaded may leave it
				// paused.
				position = 0;
				wasPlaying = false;
				videoView.SetVideoPath(VideoPath);
			}
		}

		private void UpdatePlayback()
		{
			if (videoView != null)
			{
				// Runs for every change of AutoPlay, ShowControls or AllowFullScreen, keeping the
				// button visibility in step.
				controller.ShowFullScreenButton = AllowFullScreen;
				if (AutoPlay)
				{
					// ResumePlayback throws when the video is not yet prepared, so it is only
					// called after IsInitialized is true.
					if (videoView.IsInitialized)
					{
						if (!videoView.IsPlaying)
						{
							videoView.ResumePlayback();
						}
					}
				}
			}
		}

		private void DetachRootTouch(View view)
		{
			view.Touch -= OnRootViewTouch;
		}

		private sealed class PlayerController : MediaController
		{
			private bool isFullScreen;
			private bool autoHide;
			private bool fullScreenButtonVisible;
			private Button fullScreenButton;
			private Drawable enterFullScreenDrawable;
			private Drawable exitFullScreenDrawable;
			private JET hideTimer;
			private ObjectAnimator animator;

			public PlayerController(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) : base(intPtr, jniHandleOwnership)
			{
			}

			public PlayerController(Context context) : base(context)
			{
			}

			public PlayerController(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
			{
			}

			public PlayerController(Context context, bool useFastForward) : base(context, useFastForward)
			{
			}

			internal event EventHandler FullScreenRequested;

			/// <summary>
			/// True calls Show(5000) so the controller hides after 5 seconds; false calls Show(0),
			/// which keeps it visible until hidden.
			/// </summary>
			internal bool AutoHide
			{
				get
				{
					return autoHide;
				}
				set
				{
					autoHide = value;
					if (value)
					{
						Show(5000);
						return;
					}
					Show(0);
				}
			}

			internal bool IsFullScreen
			{
				get
				{
					return isFullScreen;
				}
				set
				{
					isFullScreen = value;
					// Swaps the button image between enter and exit icons to match the new state.
					AndroidExtensions.NotDestroyed<Button>(fullScreenButton, button => button.SetBackgroundDrawable(value ? exitFullScreenDrawable : enterFullScreenDrawable));
				}
			}

			internal bool ShowFullScreenButton
			{
				get
				{
					return fullScreenButtonVisible;
				}
				set
				{
					fullScreenButtonVisible = value;
					AndroidExtensions.NotDestroyed<Button, View>(fullScreenButton, button => AndroidExtensions.D(button, value, false));
				}
			}

			public override void SetAnchorView(View view)
			{
				base.SetAnchorView(view);
				// Icons are built only when D returns true for the current drawable.
				if (AndroidExtensions.D(enterFullScreenDrawable))
				{
					enterFullScreenDrawable = RH.Y((Style)null, 2130837640, Color.DarkGray, Color.White);
				}
				if (AndroidExtensions.D(exitFullScreenDrawable))
				{
					exitFullScreenDrawable = RH.Y((Style)null, 2130837641, Color.DarkGray, Color.White);
				}
				// The button is built once, 50 by 50 at the bottom-right with 40 right and 155
				// bottom margins, and added to the controller on every anchor change.
				if (AndroidExtensions.aje(fullScreenButton))
				{
					fullScreenButton = new Button(Context);
					fullScreenButton.SetBackgroundDrawable(IsFullScreen ? exitFullScreenDrawable : enterFullScreenDrawable);
					fullScreenButton.RefreshDrawableState();
					AndroidExtensions.D(fullScreenButton, fullScreenButtonVisible, false);
					var layout = new FrameLayout.LayoutParams(50, 50);
					layout.Gravity = GravityFlags.Right | GravityFlags.Bottom;
					layout.SetMargins(0, 0, 40, 155);
					fullScreenButton.LayoutParameters = layout;
					fullScreenButton.Click += OnFullScreenButtonClick;
				}
				AndroidExtensions.AddTo<Button>(fullScreenButton, this, int.MaxValue);
			}

			private void OnFullScreenButtonClick(object sender, EventArgs e)
			{
				ZH.T(FullScreenRequested, this, (Func<EventArgs>)null);
			}

			public override void SetMediaPlayer(IMediaPlayerControl player)
			{
				base.SetMediaPlayer(player);
				Show();
			}

			/// <summary>
			/// RequestFocus lets the controller receive key events, which DispatchKeyEvent uses for
			/// the back key.
			/// </summary>
			public override void Show(int timeout)
			{
				RequestFocus();
				SlideUp();
				base.Show(timeout);
			}

			/// <summary>
			/// Hides immediately only when AutoHide is on; otherwise it calls Show(0), so the
			/// controller stays up while paused or finished.
			/// </summary>
			public override void Hide()
			{
				if (AutoHide)
				{
					Hide(0);
					return;
				}
				Show(0);
			}

			public void Hide(int timeout)
			{
				// Any pending hide is cancelled first, so only the latest request takes effect.
				if (hideTimer != null)
				{
					hideTimer.D();
					hideTimer = null;
				}
				if (AndroidExtensions.aje(this))
				{
					return;
				}
				if (timeout == 0)
				{
					SlideDown();
					// base.Hide is called only when the context is an Activity that is not
					// finishing or destroyed; its exceptions go to XF.Q.
					Activity activity = AndroidExtensions.D(Context) ? null : Context as Activity;
					if (activity != null)
					{
						if (!activity.IsFinishing)
						{
							if (!activity.IsDestroyed)
							{
								try
								{
									base.Hide();
								}
								catch (Exception ex)
								{
									XF.Q(ex);
								}
							}
						}
					}
				}
				else
				{
					// A non-zero timeout schedules the parameterless Hide, which checks AutoHide
					// again when it runs.
					hideTimer = XET.G(timeout, new Action(Hide));
				}
			}

			private void SlideUp()
			{
				// Cancelling the running animation stops a slide up and a slide down from
				// competing.
				if (animator != null)
				{
					animator.Cancel();
				}
				animator = ObjectAnimator.OfFloat(this, PIF.C(581228), new float[] { AndroidExtensions.Get_TranslationY(this), 0f });
				animator.SetDuration(250L);
				animator.Start();
			}

			private void SlideDown()
			{
				if (animator != null)
				{
					animator.Cancel();
				}
				// Slides from the current offset to the controller's height, moving it down by its
				// full height over 250 ms.
				animator = ObjectAnimator.OfFloat(this, PIF.C(581228), new float[] { AndroidExtensions.Get_TranslationY(this), Height });
				animator.SetDuration(250L);
				animator.Start();
			}

			public override bool DispatchKeyEvent(KeyEvent e)
			{
				// Back is handled only on key up: in full screen it raises FullScreenRequested,
				// otherwise it calls WK.IT; both consume the event.
				if (e.KeyCode == Keycode.Back)
				{
					if (e.Action == KeyEventActions.Up)
					{
						if (IsFullScreen)
						{
							ZH.T(FullScreenRequested, this, (Func<EventArgs>)null);
						}
						else
						{
							WK.IT((VYT)null, (Activity)null, false);
						}
						return true;
					}
				}
				return base.DispatchKeyEvent(e);
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					GUT.G(FullScreenRequested);
					FullScreenRequested = null;
					if (fullScreenButton != null)
						fullScreenButton.Click -= OnFullScreenButtonClick;
				}
				base.Dispose(disposing);
			}
		}

		internal sealed class VideoViewSlim : VideoView, global::Android.Media.MediaPlayer.IOnCompletionListener, global::Android.Media.MediaPlayer.IOnPreparedListener
		{
			private bool isInitialized;

			internal VideoViewSlim(IntPtr intPtr, JniHandleOwnership jniHandleOwnership) : base(intPtr, jniHandleOwnership)
			{
			}

			internal VideoViewSlim(Context context) : base(context)
			{
				SetOnCompletionListener(this);
				SetOnPreparedListener(this);
			}

			internal event EventHandler Loaded;

			internal event EventHandler Started;

			internal event EventHandler Paused;

			internal event EventHandler Completed;

			internal bool IsInitialized
			{
				get
				{
					return isInitialized;
				}
				private set
				{
					isInitialized = value;
				}
			}

			/// <summary>
			/// Started is raised only once the video is prepared, so the Start call inside
			/// SetVideoPath raises nothing.
			/// </summary>
			public override void Start()
			{
				base.Start();
				if (IsInitialized)
				{
					ZH.T(Started, this, (Func<EventArgs>)null);
				}
			}

			public override void Resume()
			{
				base.Resume();
				ZH.T(Started, this, (Func<EventArgs>)null);
			}

			public void ResumePlayback()
			{
				// Refuses to resume before OnPrepared has set IsInitialized.
				if (!IsInitialized)
				{
					throw new Exception(PIF.C(581253));
				}
				Resume();
			}

			public override void Pause()
			{
				base.Pause();
				ZH.T(Paused, this, (Func<EventArgs>)null);
			}

			public void OnCompletion(global::Android.Media.MediaPlayer mp)
			{
				ZH.T(Completed, this, (Func<EventArgs>)null);
			}

			/// <summary>
			/// Marks the video prepared, then gives OnLoaded, which raises Loaded, to WK.IT instead
			/// of calling it directly.
			/// </summary>
			public void OnPrepared(global::Android.Media.MediaPlayer mp)
			{
				IsInitialized = true;
				WK.IT(new Action(OnLoaded), 10L);
			}

			public override void SetVideoPath(string path)
			{
				// Clearing the flag first means events tied to preparation wait for the new
				// source.
				IsInitialized = false;
				base.SetVideoPath(path);
				Start();
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					GUT.G(Loaded);
					GUT.G(Started);
					GUT.G(Paused);
					GUT.G(Completed);
					Loaded = null;
					Started = null;
					Paused = null;
					Completed = null;
				}
				base.Dispose(disposing);
			}

			private void OnLoaded()
			{
				ZH.T(Loaded, this, (Func<EventArgs>)null);
			}
		}
	}
}

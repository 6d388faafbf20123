/*
 * Wraps an Android VideoView in a vertical layout with a media controller that slides in and out,
 * and can move the video into a full-screen layer on top of the root view and back. Initialize
 * builds the child views and subscribes to the player's Ready, Started, Paused and Completed
 * events. Those handlers decide whether to play, pause or seek, and whether the controller hides
 * itself. The controller's FullScreenClicked event is routed to ToggleFullScreen. Position and
 * play state are saved before each switch and reset when a video loads, and the Ready handler
 * reads them back.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Media;
using MediaPlayer = Android.Media.MediaPlayer;
using Android.Views;
using Pelvedor;
using Com.NineOldAndroids.Animations;

namespace A
{
	internal sealed class ControlVideoView : Pelvedor.DWLinearLayout
	{
		private FrameLayout videoLayout;
		private PlayerVideoView videoView;
		private VideoControllerView controller;
		private FrameLayout fullScreenLayout;
		/// <summary>
		/// Values of UIManager.KeepScreenOn, BX.e_ and BX.f_ captured by EnterFullScreen and
		/// written back by ExitFullScreen.
		/// </summary>
		private bool savedGlobalFlag1;
		private bool savedGlobalFlag2;
		private bool savedGlobalFlag3;
		/// <summary>
		/// Playback position in milliseconds from CurrentPosition, saved by ToggleFullScreen and
		/// reset to 0 by LoadVideo; the Ready handler seeks to it.
		/// </summary>
		private int savedPosition;
		/// <summary>
		/// Whether the video was playing at the last toggle; when true the Ready handler resumes
		/// playback even with AutoPlay off.
		/// </summary>
		private bool wasPlaying;
		private bool isFullScreen;
		private string videoPath;

		/// <summary>
		/// Runtime wrapping constructor; it skips Initialize, so no child views are built.
		/// </summary>
		public ControlVideoView(System.IntPtr handle,
			Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public ControlVideoView(Context context) : base(context)
		{
			this.Initialize();
		}

		public ControlVideoView(Context context, IControlDataBinding dataBinding,
			Style style) : base(context, dataBinding, style)
		{
			this.Initialize();
		}

		internal bool IsFullScreen
		{
			get
			{
				return this.isFullScreen;
			}
			private set
			{
				this.isFullScreen = value;
			}
		}

		private void Initialize()
		{
			this.SetBackgroundColor(Android.Graphics.Color.Black);
			base.YIN(Android.Widget.Orientation.Vertical);
			this.SetGravity(Android.Views.GravityFlags.Center);

			// -1 is MATCH_PARENT for both width and height.
			var containerParams = new LinearLayout.LayoutParams(-1, -1)
			{
				Gravity = Android.Views.GravityFlags.Center
			};
			this.videoLayout = new FrameLayout(this.Context);
			this.videoLayout.LayoutParameters = containerParams;
			this.AddView(this.videoLayout);

			var layoutParams = new FrameLayout.LayoutParams(-1, -1)
			{
				Gravity = Android.Views.GravityFlags.Center
			};

			this.controller = new VideoControllerView(this.Context);
			// Full width with wrap-content height (-2), docked at the bottom of its container.
			this.controller.LayoutParameters = new FrameLayout.LayoutParams(-1, -2)
			{
				Gravity = Android.Views.GravityFlags.Bottom
			};
			this.controller.FullScreenClicked += (sender, e) =>
				this.ToggleFullScreen();

			this.videoView = new PlayerVideoView(this.Context);
			this.videoView.KeepScreenOn = true;
			this.videoView.RequestFocus();
			this.videoView.LayoutParameters = layoutParams;

			// Busy view stacked over the video until the first Ready event removes it; it shares
			// the layout params object with the video view.
			var placeholderView = new Pelvedor.Controls.DWBusyView(this.Context);
			placeholderView.LayoutParameters = layoutParams;
			AndroidExtensions.T(this.videoLayout, new View[] { this.videoView, placeholderView });

			// While playing, the controller auto-hides after 5 seconds; pause and completion pin
			// it visible.
			this.videoView.Started += (sender, e) =>
				this.controller.AutoHide = true;
			this.videoView.Paused += (sender, e) =>
				this.controller.AutoHide = false;
			this.videoView.Completed += (sender, e) =>
				this.controller.AutoHide = false;

			this.videoView.Ready += (sender, e) =>
			{
				// Only this combination stays paused: not previously playing, controller shown,
				// AutoPlay off, windowed. E.g. a first load with AutoPlay=false and
				// ShowController=true pauses. Any other combination starts playback and seeks to
				// savedPosition, which is 0 after LoadVideo.
				if (!this.wasPlaying && this.ShowController && !this.AutoPlay && !this.IsFullScreen)
				{
					this.videoView.Pause();
				}
				else
				{
					if (!this.videoView.IsPlaying)
					{
						this.videoView.Start();
					}
					this.videoView.SeekTo(this.savedPosition);
				}

				this.videoLayout.RemoveView(placeholderView);

				this.UpdateController();
			};
		}

		/// <summary>
		/// Attaches the controller to the video view when ShowController is set, or passes null to
		/// detach it. On API levels above 15 it also adds the controller to whichever container now
		/// holds the video, so it follows the video into full screen.
		/// </summary>
		private void UpdateController()
		{
			this.videoView.SetMediaController(this.ShowController ? this.controller : null);

			if (this.ShowController)
			{
				if ((int)Build.VERSION.SdkInt > 15)
				{
					this.controller.AddTo(this.IsFullScreen ? this.fullScreenLayout : this.videoLayout,
						int.MaxValue);
				}
				this.controller.Show();
			}
		}

		/// <summary>
		/// Pauses the video.
		/// </summary>
		public void PauseVideo()
		{
			this.videoView.NotDisposed(player => player.Pause());
		}

		/// <summary>
		/// Shows the controller on touch.
		/// </summary>
		/// <returns>Always <c>false</c>.</returns>
		/// <param name="e">Motion Event.</param>
		public override bool OnTouchEvent(MotionEvent e)
		{
			this.controller.Show();
			return false;
		}

		/// <summary>
		/// Switch between full screen and windowed mode.
		/// </summary>
		public void ToggleFullScreen()
		{
			// Bails out if the check holds for this view, the controller or the video view.
			if (AndroidExtensions.aje(this) ||
				AndroidExtensions.aje(this.controller) ||
				AndroidExtensions.aje(this.videoView))
			{
				return;
			}

			// Setting AutoHide false calls Show(0), keeping the controller up with no hide timer.
			this.controller.AutoHide = false;

			// Captured before the switch so the next Ready event can continue at the same point
			// and in the same play state.
			this.savedPosition = this.videoView.CurrentPosition;
			this.wasPlaying = this.videoView.IsPlaying;

			if (this.IsFullScreen)
			{
				this.ExitFullScreen();
			}
			else
			{
				this.EnterFullScreen();
			}

			// Runs after the switch so the controller goes into the container that now holds the
			// video.
			this.UpdateController();
		}

		/// <summary>
		/// Fills up the Screen with this Control Alone.
		/// </summary>
		public void EnterFullScreen()
		{
			if (this.IsFullScreen || AndroidExtensions.aje(this))
			{
				return;
			}

			// Stored before being overwritten so ExitFullScreen can restore the prior values.
			this.savedGlobalFlag1 = UIManager.KeepScreenOn;
			this.savedGlobalFlag2 = BX.e_;
			this.savedGlobalFlag3 = BX.f_;
			try
			{
				// The flags are set, then every direct child of the root is hidden; the
				// full-screen layer is only added afterwards, so it stays visible.
				UIManager.KeepScreenOn = true;
				BX.e_ = true;
				BX.f_ = true;

				(this.RootView as ViewGroup).ForEachChild(child =>
					child.Visibility = ViewStates.Gone);

				// The layer is built once and reused; ExitFullScreen only detaches it.
				if (this.fullScreenLayout == null)
				{
					this.fullScreenLayout = new FrameLayout(this.Context);
					this.fullScreenLayout.SetBackgroundColor(Android.Graphics.Color.Black);
					AndroidExtensions.aix(this.fullScreenLayout, true, true);
				}

				this.fullScreenLayout.Visibility = ViewStates.Visible;
				this.videoView.Visibility = ViewStates.Visible;

				this.fullScreenLayout.AddTo(this.RootView as ViewGroup,
					int.MaxValue);
				// Each entry adds a new centering LinearLayout inside the layer; on exit
				// AndroidExtensions.C runs on the layer's children before the layer is detached.
				var centerLayout = new LinearLayout(this.Context);
				centerLayout.SetGravity(Android.Views.GravityFlags.Center);
				centerLayout.AddTo(this.fullScreenLayout,
					int.MaxValue);

				// The video now sits in a LinearLayout and needs LinearLayout params;
				// ExitFullScreen swaps back to FrameLayout params.
				this.videoView.LayoutParameters =
					new LinearLayout.LayoutParams(-1, -1)
				{
					Gravity = Android.Views.GravityFlags.Center
				};
				this.videoView.AddTo(centerLayout, int.MaxValue);

				// While in full screen, touches on the root re-show the controller; the handler is
				// removed on exit and in Dispose.
				this.RootView.Touch += this.RootView_Touch;

				// Set only after every step succeeds; if one throws, the exception goes to
				// AndroidExtensions.Debug and IsFullScreen stays false.
				this.IsFullScreen = true;
				// The control will now look like a full screen control...
				this.controller.IsFullScreen = true;
			}
			catch (System.Exception exception)
			{
				AndroidExtensions.Debug(exception, null, true, false);
			}
		}

		private void RootView_Touch(object sender, System.EventArgs e)
		{
			this.controller.Show();
		}

		/// <summary>
		/// Minimizes the full screen back to normal sizing.
		/// </summary>
		public void ExitFullScreen()
		{
			if (!this.IsFullScreen || AndroidExtensions.aje(this))
			{
				return;
			}

			// Moves the video back into the windowed FrameLayout with matching params.
			if (!AndroidExtensions.aje(this.videoView))
			{
				this.videoView.LayoutParameters = new FrameLayout.LayoutParams(-1, -1)
				{
					Gravity = Android.Views.GravityFlags.Center
				};
				this.videoView.AddTo(this.videoLayout, int.MaxValue);
			}
			if (!AndroidExtensions.aje(this.fullScreenLayout))
			{
				this.fullScreenLayout.ForEachChild(child =>
					AndroidExtensions.C(child));

				this.fullScreenLayout.RemoveFromParent();
			}

			// Restores the captured globals, then shows the root's children again now that the
			// layer is gone.
			UIManager.KeepScreenOn = this.savedGlobalFlag1;
			BX.e_ = this.savedGlobalFlag2;
			BX.f_ = this.savedGlobalFlag3;
			(this.RootView as ViewGroup).ForEachChild(child =>
				child.Visibility = ViewStates.Visible);

			this.RootView.Touch -= this.RootView_Touch;

			this.IsFullScreen = false;
			// The control will now look like a small screen control...
			this.controller.IsFullScreen = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Hide(0) cancels any pending delayed hide and slides the controller out before
				// the views are released.
				this.controller.Hide(0);
				this.RootView.NotDestroyed<View>(this.RemoveRootTouch);
				AndroidExtensions.C(this.videoLayout);
				AndroidExtensions.C(this.videoView);
				AndroidExtensions.C(this.controller);
				AndroidExtensions.C(this.fullScreenLayout);
			}
			base.Dispose(disposing);
		}

		internal string VideoPath
		{
			get
			{
				return this.videoPath;
			}
			set
			{
				// The comparison ignores case, so a path differing only in letter case does not
				// reload, and assigning null over null does nothing.
				if (string.Equals(this.videoPath, value, System.StringComparison.OrdinalIgnoreCase))
				{
					return;
				}
				// A real change reloads the video first, then raises VideoPathChanged.
				this.videoPath = value;
				this.OnVideoPathChanged();
			}
		}

		internal bool AutoPlay
		{
			get
			{
				return this.autoPlay;
			}
			set
			{
				this.autoPlay = value;
				this.ApplySettings();
			}
		}

		internal bool ShowController
		{
			get
			{
				return this.showController;
			}
			set
			{
				this.showController = value;
				this.ApplySettings();
			}
		}

		internal bool FullScreenButtonState
		{
			get
			{
				return this.fullScreenButtonState;
			}
			set
			{
				this.fullScreenButtonState = value;
				this.ApplySettings();
			}
		}

		private bool showController;
		private bool autoPlay;
		private bool fullScreenButtonState;

		internal event System.EventHandler VideoPathChanged;

		private void OnVideoPathChanged()
		{
			this.LoadVideo();
			XSL.Q(this.VideoPathChanged, this, System.EventArgs.Empty);
		}

		private void LoadVideo()
		{
			if (this.videoView != null)
			{
				if (this.videoView.IsPlaying)
				{
					this.videoView.StopPlayback();
				}
				// Resetting these makes the new video start at 0, and its Ready event follows
				// AutoPlay and ShowController instead of the previous video's state.
				this.savedPosition = 0;
				this.wasPlaying = false;
				this.videoView.SetVideoPath(this.VideoPath);
			}
		}

		/// <summary>
		/// Pushes FullScreenButtonState to the controller, and with AutoPlay on resumes a prepared
		/// video that isn't playing. The IsInitialized check keeps ResumePlayback from throwing.
		/// Before Initialize has built the video view it does nothing.
		/// </summary>
		private void ApplySettings()
		{
			if (this.videoView != null)
			{
				this.controller.FullScreenButtonState = this.FullScreenButtonState;
				if (this.AutoPlay)
				{
					if (this.videoView.IsInitialized)
					{
						if (!this.videoView.IsPlaying)
						{
							this.videoView.ResumePlayback();
						}
					}
				}
			}
		}

		private void RemoveRootTouch(View view)
		{
			view.Touch -= this.RootView_Touch;
		}

		/// <summary>
		/// MediaController that slides in and out, adds a full-screen button and takes over the
		/// Back key; AutoHide decides whether a hide request really hides.
		/// </summary>
		private sealed class VideoControllerView : MediaController
		{
			public VideoControllerView(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public VideoControllerView(Context context) : base(context)
			{
			}

			public VideoControllerView(Context context, Android.Util.IAttributeSet attributes) : base(context, attributes)
			{
			}

			public VideoControllerView(Context context, bool useFastForward) : base(context, useFastForward)
			{
			}

			internal event System.EventHandler FullScreenClicked;

			internal bool AutoHide
			{
				get
				{
					return this.autoHide;
				}
				set
				{
					// true shows it for 5000 ms, after which Hide runs; false calls Show(0), which
					// keeps it up with no timer.
					this.autoHide = value;
					if (value)
					{
						this.Show(5000);
					}
					else
					{
						this.Show(0);
					}
				}
			}

			internal bool IsFullScreen
			{
				get
				{
					return this.isFullScreen;
				}
				set
				{
					this.isFullScreen = value;
				}
			}

			internal bool FullScreenButtonState
			{
				get
				{
					return this.fullScreenButtonState;
				}
				set
				{
					this.fullScreenButtonState = value;
					this.fullScreenButton.NotDestroyed<Android.Widget.Button, View>(button =>
						AndroidExtensions.T(button, value, false));
				}
			}

			/// <summary>
			/// VideoView calls this when the controller is attached. Icons and button are created
			/// once, with the drawable picked from IsFullScreen at that moment; the button is
			/// re-added on every call.
			/// </summary>
			public override void SetAnchorView(Android.Views.View view)
			{
				base.SetAnchorView(view);
				if (AndroidExtensions.T(this.normalDrawable))
				{
					this.normalDrawable = ImageHandler.GetColoredIcon(null,
						2130837640,
						Color.DarkGray,
						Color.White);
				}
				if (AndroidExtensions.T(this.fullScreenDrawable))
				{
					this.fullScreenDrawable = ImageHandler.GetColoredIcon(null,
						2130837641,
						Color.DarkGray,
						Color.White);
				}

				if (AndroidExtensions.aje(this.fullScreenButton))
				{
					this.fullScreenButton = new Android.Widget.Button(this.Context);
					this.fullScreenButton.SetBackgroundDrawable(
						this.IsFullScreen ? this.fullScreenDrawable : this.normalDrawable);
					this.fullScreenButton.RefreshDrawableState();
					AndroidExtensions.T(this.fullScreenButton, this.fullScreenButtonState, false);
					// 50 by 50 pixels, bottom-right, inset 40 from the right and 155 from the
					// bottom.
					this.fullScreenButton.LayoutParameters = new Android.Widget.FrameLayout.LayoutParams(50, 50)
					{
						Gravity = Android.Views.GravityFlags.Bottom | Android.Views.GravityFlags.Right
					};
					((Android.Widget.FrameLayout.LayoutParams)this.fullScreenButton.
						LayoutParameters).SetMargins(0, 0, 40, 155);
					this.fullScreenButton.Click += this.FullScreenButton_Click;
				}
				this.fullScreenButton.AddTo(this, int.MaxValue);

			}
			private void FullScreenButton_Click(object sender, System.EventArgs e)
			{
				WG.Q(this.FullScreenClicked, this, (System.Func<System.EventArgs>)null);
			}

			/// <summary>
			/// Showing on attach makes the controller appear each time UpdateController sets it on
			/// the video view.
			/// </summary>
			public override void SetMediaPlayer(Android.Widget.MediaController.IMediaPlayerControl player)
			{
				base.SetMediaPlayer(player);
				this.Show();
			}

			/// <summary>
			/// Every show, whatever the timeout, first slides the bar back to its resting offset.
			/// </summary>
			public override void Show(int timeout)
			{
				this.RequestFocus();
				this.SlideIn();
				base.Show(timeout);
			}

			/// <summary>
			/// Both the framework's timeout and the delayed action from Hide(int) end here. With
			/// AutoHide on it hides at once; with it off it re-shows with Show(0), so paused or
			/// finished video keeps its controls. E.g. while playing, Show(5000) leads to a hide 5
			/// s later.
			/// </summary>
			public override void Hide()
			{
				if (this.AutoHide)
				{
					this.Hide(0);
				}
				else
				{
					this.Show(0);
				}
			}

			public void Hide(int timeout)
			{
				// Cancelling first keeps at most one delayed hide pending.
				if (this.delayedHide != null)
				{
					this.delayedHide.Cancel();
					this.delayedHide = null;
				}
				if (AndroidExtensions.aje(this))
				{
					return;
				}
				// Zero hides now: slide out, then base.Hide only when the Context is an Activity
				// that is neither finishing nor destroyed, with any exception passed to YK.G. A
				// positive timeout schedules Hide() after that many milliseconds through
				// PulseTimerManager.
				if (timeout == 0)
				{
					this.SlideOut();
					var activity = AndroidExtensions.T(this.Context) ? null :
						this.Context as Android.App.Activity;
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
								catch (System.Exception exception)
								{
									YK.G(exception);
								}
							}
						}
					}

				}
				else
				{
					this.delayedHide = Pelvedor.PulseTimerManager.CreateDelayedAction(timeout,
						new System.Action(this.Hide));
				}
			}

			private void SlideIn()
			{
				// A running slide is cancelled, so the new one starts from wherever the last one
				// stopped; it animates to offset 0 over 250 ms.
				if (this.slideAnimator != null)
				{
					this.slideAnimator.Cancel();
				}
				this.slideAnimator = ObjectAnimator.OfFloat(this, OJK.N(579843),
					new float[] { this.Get_TranslationY(), 0f });
				this.slideAnimator.SetDuration(250L).Start();
			}

			private void SlideOut()
			{
				if (this.slideAnimator != null)
				{
					this.slideAnimator.Cancel();
				}
				// Slides down by the controller's own height over 250 ms.
				this.slideAnimator = ObjectAnimator.OfFloat(this, OJK.N(579843),
					new float[] { this.Get_TranslationY(), base.Height });
				this.slideAnimator.SetDuration(250L).Start();
			}

			public override bool DispatchKeyEvent(KeyEvent e)
			{
				// Back is handled only on key up and is then consumed. In full screen it raises
				// FullScreenClicked, which the outer view routes to ToggleFullScreen to exit;
				// otherwise UIManager.Back runs. Key down goes to the base class.
				if (e.KeyCode == Keycode.Back)
				{
					if (e.Action == KeyEventActions.Up)
					{
						if (this.IsFullScreen)
							WG.Q(this.FullScreenClicked, this, (System.Func<System.EventArgs>)null);
						else
							UIManager.Back(null, null, false);
						return true;
					}
				}
				return base.DispatchKeyEvent(e);
			}

			protected override void Dispose(bool disposing)
			{
				// Drops FullScreenClicked subscribers and the button's click handler.
				if (disposing)
				{
					NDL.J(this.FullScreenClicked);
					this.FullScreenClicked = null;
					if (this.fullScreenButton != null)
					{
						this.fullScreenButton.Click -= this.FullScreenButton_Click;
					}
				}
				base.Dispose(disposing);
			}

			private Android.Graphics.Drawables.Drawable normalDrawable;
			private Android.Graphics.Drawables.Drawable fullScreenDrawable;
			private Pelvedor.PulseTimer delayedHide;
			private ObjectAnimator slideAnimator;

			private Android.Widget.Button fullScreenButton;

			private bool isFullScreen;
			private bool autoHide;
			private bool fullScreenButtonState;
		}

		/// <summary>
		/// VideoView that listens to its own player and turns prepare, start, pause and completion
		/// into events; IsInitialized tracks whether the current path has been prepared.
		/// </summary>
		internal sealed class PlayerVideoView : VideoView,
			MediaPlayer.IOnCompletionListener, MediaPlayer.IOnPreparedListener
		{
			internal PlayerVideoView(System.IntPtr handle,
				Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			internal PlayerVideoView(Context context) : base(context)
			{
				this.SetOnCompletionListener(this);
				this.SetOnPreparedListener(this);
			}

			internal event System.EventHandler Ready;
			internal event System.EventHandler Started;
			internal event System.EventHandler Paused;
			internal event System.EventHandler Completed;

			internal bool IsInitialized
			{
				get
				{
					return this.isInitialized;
				}
				private set
				{
					this.isInitialized = value;
				}
			}

			public override void Start()
			{
				base.Start();
				// Started fires only once prepared, so the Start issued by SetVideoPath does not
				// raise it.
				if (this.IsInitialized)
				{
					WG.Q(this.Started, this, (System.Func<System.EventArgs>)null);
				}
			}

			public override void Resume()
			{
				base.Resume();
				// Unlike Start, Resume raises Started without checking IsInitialized.
				WG.Q(this.Started, this, (System.Func<System.EventArgs>)null);
			}

			public void ResumePlayback()
			{
				// Calling this before OnPrepared throws.
				if (!this.IsInitialized)
				{
					throw new System.Exception(
						OJK.N(579868));
				}
				this.Resume();
			}

			public override void Pause()
			{
				base.Pause();
				WG.Q(this.Paused, this, (System.Func<System.EventArgs>)null);
			}

			public void OnCompletion(MediaPlayer mp)
			{
				WG.Q(this.Completed, this, (System.Func<System.EventArgs>)null);
			}

			public void OnPrepared(MediaPlayer mp)
			{
				this.IsInitialized = true;
				// Ready is posted 10 ms later instead of being raised inside the prepared
				// callback.
				UIManager.PostDelayed(new System.Action(this.RaiseReady), 10L);
			}

			public override void SetVideoPath(string path)
			{
				// Cleared before the new path is set and stays false until OnPrepared; the Start
				// that follows requests playback before preparation ends.
				this.IsInitialized = false;
				base.SetVideoPath(path);
				this.Start();
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					NDL.J(this.Ready);
					NDL.J(this.Started);
					NDL.J(this.Paused);
					NDL.J(this.Completed);
					this.Ready = null;
					this.Started = null;
					this.Paused = null;
					this.Completed = null;
				}
				base.Dispose(disposing);
			}

			private void RaiseReady()
			{
				WG.Q(this.Ready, this, (System.Func<System.EventArgs>)null);
			}

			private bool isInitialized;
		}
	}
}

using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.NineOldAndroids.Animations;
using Pelvedor.Utilities;
using MediaController = Android.Widget.MediaController;

namespace Pelvedor.Controls
{
	using MediaPlayer = global::Android.Media.MediaPlayer;
	internal class DWMovie : DWLinearLayout
	{
		#region Fields

		FrameLayout _frame;
		AMVideoView _player;
		MovieMediaController _controller;
		FrameLayout _fullScreenContainer;

		bool _keepScreenOn;
		bool _windowFullScreen, _allowRotation;

		int _seek;
		bool _resumePlayback;

		string _sourceUrl;
		bool _showPlaybackControls;
		bool _isAutoPlayEnabled;
		bool _showFullScreen;

		#endregion

		#region Properties

		#region  Updatable

		// due to the latest events implementation the value can be null in the business object
		internal virtual string SourceUrl
		{
			get { return _sourceUrl; }
			set
			{
				// Case-insensitive compare, so a URL differing only in case does not reload the
				// video.
				if (string.Equals(_sourceUrl, value, StringComparison.OrdinalIgnoreCase))
					return;

				_sourceUrl = value;
				HandleSourceUrlChanged();
			}
		}

		internal virtual bool IsAutoPlayEnabled
		{
			get { return _isAutoPlayEnabled; }
			set
			{
				_isAutoPlayEnabled = value;
				UpdatePlayerInternal();
			}
		}

		internal virtual bool ShowPlaybackControls
		{
			get { return _showPlaybackControls; }
			set
			{
				_showPlaybackControls = value;
				UpdatePlayerInternal();
			}
		}

		internal virtual bool ShowFullScreen
		{
			get { return _showFullScreen; }
			set
			{
				_showFullScreen = value;
				UpdatePlayerInternal();
			}
		}

		#endregion

		internal bool IsFullScreen { get; private set; }

		#endregion

		#region Constructor

		public DWMovie(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public DWMovie(Context context) : base(context)
		{
			Initialize();
		}

		public DWMovie(Context context, IControlDataBinding binding, Style style) : base(context, binding, style)
		{
			Initialize();
		}

		#endregion

		void Initialize()
		{
			this.SetBackgroundColor(Color.Black);

			SetOrientation(Orientation.Vertical);
			SetGravity(GravityFlags.Center);

			var parameters = new LinearLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };

			_frame = new FrameLayout(Context);
			_frame.LayoutParameters = parameters;
			AddView(_frame);

			var centeredFrameLayoutParams = new FrameLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };

			_controller = new MovieMediaController(Context);
			_controller.LayoutParameters = new FrameLayout.LayoutParams(-1, -2) { Gravity = GravityFlags.Bottom };
			_controller.OnToggleFullScreen += (s, a) => ToggleFullScreen();

			_player = new AMVideoView(Context);
			_player.KeepScreenOn = true;
			_player.RequestFocus();
			_player.LayoutParameters = centeredFrameLayoutParams;

			var loader = new DWBusyView(Context);
			loader.LayoutParameters = centeredFrameLayoutParams;

			_frame.AddViews(_player, loader);

			_player.OnPlay += (s, a) => { _controller.IsPlaying = true; }; // need to handle media controller here, MediaController override overrides some Start functionality
			_player.OnPause += (s, a) => { _controller.IsPlaying = false; };
			_player.OnComplete += (s, a) => { _controller.IsPlaying = false; };

			_player.OnInitialized += (s, a) =>
			{
				// Stays paused only when this is a first load with visible controls, no autoplay
				// and no full screen; after a full screen toggle _resumePlayback restores the
				// prior play state instead.
				if (!_resumePlayback && ShowPlaybackControls && !IsAutoPlayEnabled && !IsFullScreen)
				{
					_player.Pause();
				}
				else
				{
					if (!_player.IsPlaying)
						_player.Start();

					// Seeks after Start so a position saved by ToggleFullScreen is restored; a
					// fresh source resets _seek to 0.
					_player.SeekTo(_seek);
				}

				_frame.RemoveView(loader);
				UpdateControls();
			};
		}

		void UpdateControls()
		{
			// Passing null detaches any controller when controls are turned off.
			_player.SetMediaController(ShowPlaybackControls ? _controller : null);

			// need to force add controller back after rotation in full screen mode
			if (ShowPlaybackControls)
			{
				// The controller is re-parented only above API 15; it goes into whichever
				// container currently holds the player.
				if ((int)Build.VERSION.SdkInt > 15)
					_controller.AddTo(IsFullScreen ? _fullScreenContainer : _frame);

				_controller.Show();
			}
		}

		public void Pause()
		{
			_player.NotDisposed(p => p.Pause());
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			_controller.Show();
			return false;
		}

		public void ToggleFullScreen()
		{
			if (this.IsDestroyed() || _controller.IsDestroyed() || _player.IsDestroyed())
				return;

			// Marks the controller as not playing, which shows it with no timeout during the
			// switch.
			_controller.IsPlaying = false;

			// Position and play state must be captured before the player is moved between
			// containers, since OnInitialized reads them to resume.
			_seek = _player.CurrentPosition;
			_resumePlayback = _player.IsPlaying;

			if (IsFullScreen)
				CloseFullScreen();
			else
				OpenFullScreen();

			UpdateControls();
		}

		public void OpenFullScreen()
		{
			if (IsFullScreen || this.IsDestroyed())
				return;

			// The window settings are saved first so CloseFullScreen can put back exactly what was
			// there; calling OpenFullScreen twice is blocked by the IsFullScreen check, so the
			// saved values are never overwritten with full screen ones.
			_keepScreenOn = UIManager.KeepScreenOn;
			_windowFullScreen = UIManager.FullScreen;
			_allowRotation = UIManager.AllowRotation;

			try
			{
				UIManager.KeepScreenOn = true;
				UIManager.FullScreen = true;
				UIManager.AllowRotation = true;

				// hide non essential views
				(RootView as ViewGroup).ForEachChild(v => v.Visibility = ViewStates.Gone);

				if (_fullScreenContainer == null)
				{
					_fullScreenContainer = new FrameLayout(Context);
					_fullScreenContainer.SetBackgroundColor(Color.Black);
					_fullScreenContainer.MatchParent(true, true);
				}
				_fullScreenContainer.Visibility = ViewStates.Visible;
				_player.Visibility = ViewStates.Visible;
				_fullScreenContainer.AddTo(RootView as ViewGroup);

				// A new LinearLayout is made on every open; CloseFullScreen destroys the
				// container's children, so none is reused.
				var container = new LinearLayout(Context);
				container.SetGravity(GravityFlags.Center);
				container.AddTo(_fullScreenContainer);

				_player.LayoutParameters = new LinearLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };
				_player.AddTo(container);

				// Touches anywhere on the root view bring the controls back while in full screen;
				// the handler is removed in CloseFullScreen and again on dispose.
				RootView.Touch += ShowHandler;

				IsFullScreen = true;
				_controller.IsFullScreen = true;
			}
			catch (Exception e)
			{
				e.Debug();
			}
		}

		void ShowHandler(object sender, EventArgs args)
		{
			_controller.Show();
		}

		public void CloseFullScreen()
		{
			if (!IsFullScreen || this.IsDestroyed())
				return;

			// actually put back in DWMovie
			if (!_player.IsDestroyed())
			{
				_player.LayoutParameters = new FrameLayout.LayoutParams(-1, -1) { Gravity = GravityFlags.Center };
				_player.AddTo(_frame);
			}

			if (!_fullScreenContainer.IsDestroyed())
			{
				// The player has already been moved back to _frame above, so destroying the
				// remaining children leaves it untouched; swapping these two steps would destroy
				// the player.
				_fullScreenContainer.ForEachChild(c => { if (c != _controller) c.Destroy(); });
				_fullScreenContainer.RemoveFromParent();
			}

			UIManager.KeepScreenOn = _keepScreenOn;
			UIManager.FullScreen = _windowFullScreen;
			UIManager.AllowRotation = _allowRotation;

			// show hidden views
			(RootView as ViewGroup).ForEachChild(v => v.Visibility = ViewStates.Visible);

			RootView.Touch -= ShowHandler;

			IsFullScreen = false;
			_controller.IsFullScreen = false;
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_controller.Hide(0);
				RootView.NotDestroyed(v => v.Touch -= ShowHandler);

				_frame.Destroy();
				_player.Destroy();
				_controller.Destroy();
				_fullScreenContainer.Destroy();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Handlers

		internal event EventHandler SourceUrlChanged;

		void HandleSourceUrlChanged()
		{
			HandleSourceUrlChangedInternal();
			SourceUrlChanged.SafeInvoke(this, EventArgs.Empty);
		}

		void HandleSourceUrlChangedInternal()
		{
			// must init the videoview before you can set the path
			if (_player != null)
			{
				// Playback is stopped before the new path is set; SetVideoPath clears
				// IsInitialized and starts again.
				if (_player.IsPlaying)
					_player.StopPlayback();

				_seek = 0;
				_resumePlayback = false;

				_player.SetVideoPath(SourceUrl);
			}
		}

		void UpdatePlayerInternal()
		{
			if (_player != null)
			{
				_controller.FullScreenEnabled = ShowFullScreen;

				// only wait for the video is initiliazed to play
				if (IsAutoPlayEnabled && _player.IsInitialized && !_player.IsPlaying)
					_player.Play();
			}
		}

		#endregion

		#region MediaController

		/// <summary>
		/// A replacement for the Android <see cref="MediaController"/> because that is useless!
		/// </summary>
		class MovieMediaController : MediaController
		{
			#region Events

			internal event EventHandler OnToggleFullScreen;

			#endregion

			#region Fields

			bool _isPlaying;
			bool _isFullScreen;
			bool _fullScreenEnabled;
			Button _fullScreenButton;
			Drawable _fullScreenOpenDrawable;
			Drawable _fullScreenExitDrawable;
			PulseTimer _hideTimer;
			ObjectAnimator _anim;

			#endregion

			#region Properties

			/// <summary>
			/// Tells the media controller when the video is playing, intead of using the api calls since it had hide functionality included
			/// </summary>
			internal bool IsPlaying
			{
				get
				{
					return _isPlaying;
				}
				set
				{
					_isPlaying = value;
					if (value)
						Show(5000); // need to force the hiding after a amount of time in full screen
					else
					{
						Show(0);
					}
				}
			}

			internal bool IsFullScreen
			{
				get { return _isFullScreen; }
				set
				{
					_isFullScreen = value;
					_fullScreenButton.NotDestroyed(b => b.SetBackgroundDrawable(value ? _fullScreenExitDrawable : _fullScreenOpenDrawable));
				}
			}

			internal bool FullScreenEnabled
			{
				get { return _fullScreenEnabled; }
				set
				{
					_fullScreenEnabled = value;
					_fullScreenButton.NotDestroyed(b => b.SetVisible(value));
				}
			}

			#endregion

			#region Constructor

			public MovieMediaController(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {}

			public MovieMediaController(Context context) : base(context)
			{
			}

			public MovieMediaController(Context context, IAttributeSet attrs) : base(context, attrs) {}

			public MovieMediaController(Context context, bool useFastForward) : base(context, useFastForward) {}

			#endregion

			#region Extended Functions

			public override void SetAnchorView(View view)
			{
				base.SetAnchorView(view);

				// Icons and the button are created once and reused across anchor changes; the
				// button is added again to this controller each time.
				if (_fullScreenOpenDrawable.IsDisposed())
					_fullScreenOpenDrawable = ImageHandler.GetColoredIcon(null, Resource.Drawable.btn_player_fullscreen_open, Color.DarkGray, Color.White);

				if (_fullScreenExitDrawable.IsDisposed())
					_fullScreenExitDrawable = ImageHandler.GetColoredIcon(null, Resource.Drawable.btn_player_fullscreen_exit, Color.DarkGray, Color.White);

				if (_fullScreenButton.IsDestroyed())
				{
					_fullScreenButton = new Button(Context);
					_fullScreenButton.SetBackgroundDrawable(IsFullScreen ? _fullScreenExitDrawable : _fullScreenOpenDrawable);
					_fullScreenButton.RefreshDrawableState();
					_fullScreenButton.SetVisible(_fullScreenEnabled);

					// Button is 50 by 50 with a 40 right and 155 bottom margin, in raw pixels.
					var layoutParams = new FrameLayout.LayoutParams(50, 50) { Gravity = GravityFlags.Right | GravityFlags.Bottom };
					layoutParams.SetMargins(0, 0, 40, 155);
					_fullScreenButton.LayoutParameters = layoutParams;

					_fullScreenButton.Click += ToggleFullscreenHandler;
				}
				_fullScreenButton.AddTo(this);
			}

			void ToggleFullscreenHandler(object sender, EventArgs e)
			{
				OnToggleFullScreen.Dispatch(this);
			}

			public override void SetMediaPlayer(IMediaPlayerControl player)
			{
				base.SetMediaPlayer(player);

				Show();
			}

			#endregion

			#region Overrides

			public override void Show(int timeout)
			{
				// focus did not fix the hide/show on button tapped behaviour
				base.RequestFocus();

				AnimateIn();
				base.Show(timeout);
			}

			/// <summary>
			/// Hiding is refused while not playing; the controls are shown again instead so they
			/// stay up on pause.
			/// </summary>
			public override void Hide()
			{
				if (IsPlaying)
					Hide(0);
				else
					Show(0);
			}

			/// <summary>
			/// A delay of 0 hides at once; any other delay schedules the parameterless Hide, which
			/// hides only if still playing. A pending timer is always cancelled first, so only the
			/// latest request runs.
			/// </summary>
			public void Hide(int delay)
			{
				if (_hideTimer != null)
				{
					_hideTimer.Cancel();
					_hideTimer = null;
				}

				if (this.IsDestroyed())
					return;


				if (delay == 0)
				{
					AnimateOut();

					if (!Context.IsDisposed())
					{
						var activity = Context as Activity;
						// base.Hide is skipped when the context is not an Activity or the Activity
						// is finishing or destroyed.
						if (activity != null && !activity.IsFinishing && !activity.IsDestroyed) //something has gone awfully wrong here
							try
							{
								base.Hide();
							}
							catch (System.Exception ex)
							{
								System.Log.Error(ex);
							}
					}
				}
				else
					_hideTimer = PulseTimerManager.CreateDelayedAction(delay, Hide);
			}

			// they should be using this:
			void AnimateIn()
			{
				if (_anim != null)
					_anim.Cancel();

				_anim = ObjectAnimator.OfFloat(this, "translationY", this.Get_TranslationY(), 0);
				_anim.SetDuration(250);
				_anim.Start();
			}

			// they should be using this:
			void AnimateOut()
			{
				if (_anim != null)
					_anim.Cancel();

				// Slides the bar down by its own height; AnimateIn brings it back to 0. Cancelling
				// the previous animation keeps the two from running at once.
				_anim = ObjectAnimator.OfFloat(this, "translationY", this.Get_TranslationY(), Height);
				_anim.SetDuration(250);
				_anim.Start();
			}

			public override bool DispatchKeyEvent(KeyEvent e)
			{
				// Back is handled on key up only: in full screen it leaves full screen, otherwise
				// it goes back through UIManager. Either way the event is consumed.
				if (e.KeyCode == Keycode.Back && e.Action == KeyEventActions.Up)
				{
					if (IsFullScreen)
						OnToggleFullScreen.Dispatch(this);
					else
						UIManager.Back();
					return true;
				}

				return base.DispatchKeyEvent(e);
			}

			#endregion

			#region Dispose

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					OnToggleFullScreen.Unwire();
					OnToggleFullScreen = null;

					if (_fullScreenButton != null)
						_fullScreenButton.Click -= ToggleFullscreenHandler;
				}
				base.Dispose(disposing);
			}

			#endregion
		}

		#endregion

		#region AMVideoView

		internal class AMVideoView : global::Android.Widget.VideoView, MediaPlayer.IOnCompletionListener, MediaPlayer.IOnPreparedListener
		{
			internal event EventHandler OnInitialized;

			internal event EventHandler OnPlay;
			internal event EventHandler OnPause;
			internal event EventHandler OnComplete;

			internal bool IsInitialized { get; private set; }

			internal AMVideoView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

			internal AMVideoView(Context context) : base(context)
			{
				SetOnCompletionListener(this);
				SetOnPreparedListener(this);
			}

			#region Command Logic

			public override void Start()
			{
				base.Start();
				// OnPlay is not raised before preparation finishes, so the Start inside
				// SetVideoPath does not mark the controller as playing.
				if (IsInitialized)
					OnPlay.Dispatch(this);
			}

			public override void Resume()
			{
				base.Resume();
				OnPlay.Dispatch(this);
			}

			public void Play()
			{
				if (!IsInitialized)
					throw new Exception("Player not initialized");
				Resume();
			}

			public override void Pause()
			{
				base.Pause();
				OnPause.Dispatch(this);
			}

			#endregion

			#region OnPlay/Pause/Stop Logic

			public void OnCompletion(MediaPlayer mp)
			{
				OnComplete.Dispatch(this);
			}

			#endregion

			#region OnPrepared

			public void OnPrepared(MediaPlayer mp)
			{
				/// Can not start player until the video view is initialized, it causes illegalmission state exceptions
				/// The worse part is that the OnPrepared event seems to be fired even before the view container controller
				/// has been added as a subview, I need that to setup the media controller anyway, because of funny layout issues due to rotation events.
				/// Just a dirty work around until finding a better way to determine when the player is initialized.
				IsInitialized = true;
				// OnInitialized is posted 10 ms later rather than raised here, so handlers run
				// after the current pass and can reach the controller's container.
				UIManager.PostDelayed(() => OnInitialized.Dispatch(this), 10);
			}

			#endregion

			// need set path to begin with before anything else is set up
			// neither OnPrepared or Surface changed are firing before in need to initialize certain variables, silently check it in the property for now with side effects

			/// will set path and initialize the view as well
			/// need to check and make sure this always calls full initialization
			public override void SetVideoPath(string path)
			{
				// reset initialization
				IsInitialized = false;

				base.SetVideoPath(path);
				Start();
			}

			#region Dispose

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					OnInitialized.Unwire();
					OnPlay.Unwire();
					OnPause.Unwire();
					OnComplete.Unwire();

					OnInitialized = null;
					OnPlay = null;
					OnPause = null;
					OnComplete = null;
				}

				base.Dispose(disposing);
			}

			#endregion
		}

		#endregion
	}
}

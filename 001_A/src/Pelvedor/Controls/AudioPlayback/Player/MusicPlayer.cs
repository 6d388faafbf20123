using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor.Components.Listeners;
using Pelvedor.Services;
using Pelvedor.IoC;
using Com.NineOldAndroids.Animations;
using Android.Support.V4.App;

namespace Pelvedor.Controls.AudioPlayback
{
	/// <summary>
	/// The attribute registers this type under IMusicPlayer with the Singleton registration type.
	/// Its skin, containers and both display flags are fields of that one registered instance.
	/// </summary>
	[IoC.ServiceRegistration (typeof(IMusicPlayer), RegistrationType.Singleton)]
	internal class MusicPlayer : IMusicPlayer
	{
		#region Properties

		public bool ShowTrackTitle { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// IsDisplayed is the logical shown state, set by Show and cleared by Hide and Remove.
		/// Audio and control events are wired only while it is true. It differs from _displayed,
		/// which tracks whether the view containers are attached.
		/// </summary>
		public bool IsDisplayed { get; private set; }
		#endregion

		#region Private Members/Constructor

		/// <summary>
		/// The service is resolved once, in the static initializer, and every handler and forwarded
		/// control event in this class uses that same instance.
		/// </summary>
		private static readonly IAudioService AudioService = ServiceLocator.Default.Resolve<IAudioService> ();

		/// <summary>
		/// The skin supplies both the player view and the separate ShowButton. InitSkin replaces it
		/// once its view reports itself destroyed.
		/// </summary>
		private IMusicPlayerSkin _playerSkin;
		/// <summary>
		/// _displayed is true once Display has attached the containers. Hide leaves it true, so a
		/// later Show can slide the existing player back in instead of rebuilding it.
		/// </summary>
		private bool _displayed;
		private bool _inBackground;
		private RelativeLayout _playerContainer;
		private RelativeLayout _buttonContainer;
		/// <summary>
		/// The button and player containers each get their own window layout params, so the
		/// ShowButton can be positioned independently of the player.
		/// </summary>
		private WindowManagerLayoutParams _buttonLayout;
		private WindowManagerLayoutParams _playerLayout;

		public MusicPlayer ()
		{
			// This subscription is made once and never removed. The handler returns early while
			// the player is hidden, unlike the other audio events, which are wired per Show.
			AudioService.AudioSourceChanged += AudioSourceChanged;
			InitSkin ();
		}

		/// <summary>
		/// This must be paired with UnWireAudioEvents. Wiring twice would run each handler twice,
		/// which Show prevents by returning early when IsDisplayed is already true.
		/// </summary>
		private void WireAudioEvents()
		{
			AudioService.AlbumChanged += AudioService_AlbumChanged;
			AudioService.TrackChanged += AudioService_TrackChanged;
			AudioService.CurrentPlaybackTimeChanged += AudioService_CurrentPlaybackTimeChanged;
			AudioService.StateChanged += AudioService_StateChanged;
			AudioService.Error += AudioService_Error;
		}

		private void UnWireAudioEvents()
		{
			AudioService.AlbumChanged -= AudioService_AlbumChanged;
			AudioService.TrackChanged -= AudioService_TrackChanged;
			AudioService.CurrentPlaybackTimeChanged -= AudioService_CurrentPlaybackTimeChanged;
			AudioService.StateChanged -= AudioService_StateChanged;
			AudioService.Error -= AudioService_Error;
		}

		/// <summary>
		/// Skin buttons call service methods directly, except seek, which goes through OnSeek to
		/// turn a fraction into a position.
		/// </summary>
		private void WireControlEvents()
		{
			if (_playerSkin != null)
			{
				_playerSkin.OnNext += AudioService.Next;
				_playerSkin.OnPrevious += AudioService.Previous;
				_playerSkin.OnPlay += AudioService.Play;
				_playerSkin.OnPause += AudioService.Pause;
				_playerSkin.OnClose += AudioService.HideMusicPlayer;
				_playerSkin.OnSeek += OnSeek;
				_playerSkin.OnLike += AudioService.Like;
				_playerSkin.OnBuy += AudioService.Buy;
				_playerSkin.OnShare += AudioService.Share;
			}
		}

		private void UnWireControlEvents()
		{
			if (_playerSkin != null)
			{
				_playerSkin.OnNext -= AudioService.Next;
				_playerSkin.OnPrevious -= AudioService.Previous;
				_playerSkin.OnPlay -= AudioService.Play;
				_playerSkin.OnPause -= AudioService.Pause;
				_playerSkin.OnClose -= AudioService.HideMusicPlayer;
				_playerSkin.OnSeek -= OnSeek;
				_playerSkin.OnLike -= AudioService.Like;
				_playerSkin.OnBuy -= AudioService.Buy;
				_playerSkin.OnShare -= AudioService.Share;
			}
		}

		#endregion

		#region Event-Handler

		/// <summary>
		/// This only acts while the player is hidden, when the ShowButton is the only visible
		/// control.
		/// </summary>
		private void UIManager_OnKeyboardChanged(object sender, UIManager.KeyboardChangedEventArgs e)
		{
			var showButton = _playerSkin.ShowButton;
			if (!showButton.IsDestroyed() && !IsDisplayed)
			{
				// An alpha of 1 means the button is fully shown, and an alpha below 1 means it is
				// faded. These checks stop a fade from restarting in the same direction.
				if (e.KeyboardVisible && showButton.Get_Alpha() == 1)
				{
					//Keyboard appears - hide the ShowButton
					showButton.Enabled = false;
					// The button is disabled before the fade so it cannot be tapped mid-fade. It
					// is set to Gone afterwards, but only if the view still exists by then.
					showButton.FadeOut(400, () => showButton.NotDestroyed(b => b.Visibility = ViewStates.Gone));
				}
				else if (!e.KeyboardVisible && showButton.Get_Alpha() < 1)
				{
					//Keyboard vanishes - display the ShowButton
					showButton.Visibility = ViewStates.Visible;
					showButton.Enabled = true;
					showButton.FadeIn(400);
				}
			}
		}

		private void AudioSourceChanged (object sender, CurrentAudioSourceChangedEventArgs e)
		{
			if(!IsDisplayed)
				return;

			// Like every audio handler here, this pushes skin updates through UIManager.Execute
			// instead of touching the views directly.
			UIManager.Execute(() =>
				{
					UpdatePlaybackInfo();
					UpdateNowPlaying();
					UpdatePlaybackControls();
				});
		}

		private void AudioService_AlbumChanged (DWAlbum obj)
		{
			if(!IsDisplayed)
				return;

			UIManager.Execute(() => 
				{
					UpdateNowPlaying ();
					UpdatePlaybackControls ();
					UpdatePlaybackInfo();
				});
		}

		private void AudioService_TrackChanged (DWTrack obj)
		{
			if(!IsDisplayed)
				return;

			UIManager.Execute(() => 
				{
					UpdateNowPlaying();
					UpdatePlaybackControls();
					UpdatePlaybackInfo();
				});
		}

		/// <summary>
		/// Time ticks change only position and duration, so titles and button states are not
		/// refreshed here.
		/// </summary>
		void AudioService_CurrentPlaybackTimeChanged (object sender, DurationChangedEventArgs e)
		{
			if (IsDisplayed) 
			{
				UIManager.Execute(() =>
					{
						UpdatePlaybackInfo ();
					});
			}
		}

		private void AudioService_StateChanged (object sender, AudioStateChangedEventArgs e)
		{
			if(IsDisplayed)
			{
				UIManager.Execute (() => 
					{
						UpdatePlaybackInfo ();
					});
			}
		}

		/// <summary>
		/// percent is a fraction of the track. For example, 0.25 with a Duration of 200000 gives
		/// Seek(50000). A Duration of zero or less skips the seek.
		/// </summary>
		private void OnSeek (float percent)
		{
			var duration = AudioService.Duration;

			if(duration > 0)
			{
				AudioService.Seek ((int) (percent * duration));
			}
		}

		private void AudioService_Error (object sender, EventArgs e)
		{
			if(IsDisplayed)
			{
				UIManager.Execute (() => 
					{
						UpdatePlaybackInfo ();
					});
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns true only when a new skin was created. Show uses this to force Display to
		/// rebuild around the new views.
		/// </summary>
		private bool InitSkin()
		{
			if (_playerSkin == null || _playerSkin.View.IsDestroyed())
			{
				_playerSkin = new AMMusicPlayerSkin(Application.Context);
				return true;
			}
			return false;
		}

		private void UpdateNowPlaying ()
		{
			if (_playerSkin == null)
				return;

			// With no active track nothing is written, so the skin keeps whatever text it showed
			// before.
			var track = AudioService.ActiveTrack;
			if (track != null)
			{
				string title = string.Empty;
				string subTitle = string.Empty;
				string artist = string.Empty;

				track.ParseTrackTitle(out title, out subTitle, out artist);

				_playerSkin.AlbumArtUrl = AudioService.AlbumArtUrl;
				_playerSkin.Title = title;
				_playerSkin.SubTitle = subTitle;
				_playerSkin.Artist = artist;
				_playerSkin.ShareEnabled = track.IsSharable;
				// Buy is enabled only when the service reports a non-empty purchase URL.
				_playerSkin.BuyEnabled = !AudioService.PurchaseUrl.IsNullOrEmpty();

				// A track number of zero or less leaves TrackCount unchanged. For example, TrackNr
				// 3 on a 12-track album gives "3/12", and with no album on either the track or the
				// service it gives "3".
				if(track.TrackNr > 0)
				{
					var album = track.Album ?? AudioService.ActiveAlbum;

					_playerSkin.TrackCount = string.Format ("{0}{1}", track.TrackNr.ToString (), album != null ? "/" + album.Count.ToString () : "");
					
				}
			}
		}

		private void UpdatePlaybackInfo ()
		{
			if (_playerSkin != null)
			{
				_playerSkin.IsPlaying = AudioService.IsPlaying;
				_playerSkin.IsLoading = AudioService.IsLoading;
				// Duration and position are passed as the milliseconds argument, so 90000 shows as
				// 1:30. With a position of 45000 the seek bar is set to 0.5.
				_playerSkin.Duration = new TimeSpan (0, 0, 0, 0, AudioService.Duration);
				_playerSkin.PlayTime = new TimeSpan (0, 0, 0, 0, AudioService.CurrentPosition);
				_playerSkin.Seek = AudioService.CurrentPosition / (float)AudioService.Duration;
			}
		}
		
		private void UpdatePlaybackControls()
		{
			if (_playerSkin != null)
			{
				_playerSkin.PlayEnabled = AudioService.ActiveTrack != null;
				_playerSkin.PreviousEnabled = AudioService.PreviousTrack != null;
				_playerSkin.NextEnabled = AudioService.NextTrack != null;
			}
		}

		/// <summary>
		/// The skin is measured at full screen width. The offset centres the button vertically on
		/// the player's band: with skinHeight 200 and a button height of 80, heightOffset is 60, so
		/// the button sits 60 px below the player's top and 60 px above its bottom.
		/// </summary>
		private void CalculateButtonLayout()
		{
			var skinHeight = _playerSkin.View.MeasureHeight(SystemInfo.ScreenWidth);
			var showButtonHeight = _playerSkin.ShowButton.MeasureHeight(ViewGroup.LayoutParams.WrapContent);
			var heightOffset = (int)(.5 * skinHeight - .5 * showButtonHeight);
			_buttonLayout = new WindowManagerLayoutParams (
				ViewGroup.LayoutParams.MatchParent,
				ViewGroup.LayoutParams.WrapContent,
				WindowManagerTypes.Phone,
				WindowManagerFlags.NotFocusable | WindowManagerFlags.NotTouchModal,
				Format.Translucent)
			{ 
				Gravity = GravityFlags.Left | GravityFlags.Top,
				Y = SystemInfo.ScreenHeight - UIManager.StatusBarHeight - skinHeight + heightOffset
			};
			_buttonContainer.LayoutParameters = _buttonLayout;
			_buttonContainer.SetGravity (GravityFlags.Bottom);
			// The same Y is applied both to the window params and to the view itself.
			_buttonContainer.SetY(SystemInfo.ScreenHeight - UIManager.StatusBarHeight - skinHeight + heightOffset);
		}

		/// <summary>
		/// The _displayed guard keeps repeated calls from adding the containers again. A container
		/// is rebuilt only when IsDestroyed reports it gone.
		/// </summary>
		private void Display()
		{
			if (_displayed)
				return;
			_displayed = true;

			InitSkin ();
			if (_buttonContainer.IsDestroyed()) 
			{
				// Buttons-Container
				_buttonContainer = new RelativeLayout (Application.Context);
				_buttonContainer.SetGravity (GravityFlags.Bottom);
				_buttonContainer.DrawingCacheEnabled = true;
				_buttonContainer.Focusable = false;
				_buttonContainer.Clickable = false;
				_buttonContainer.Enabled = false;
				// CalculateButtonLayout measures the skin, so it relies on InitSkin having run
				// above.
				CalculateButtonLayout ();
				// A failed attach is logged and not rethrown. The method carries on and _displayed
				// stays true.
				try
				{
					(UIManager.ContentView as ViewGroup).AddView(_buttonContainer, _buttonLayout);
				}
				catch (Exception e)
				{
					Log.Info("Error displaying MusicPlayer: {0}", e.ToString());
				}
			}

			if (_playerContainer.IsDestroyed ())
			{
				// Player-Container
				_playerContainer = new RelativeLayout (Application.Context);
				_playerContainer.SetGravity (GravityFlags.Bottom);
				_playerContainer.DrawingCacheEnabled = true;
				_playerContainer.Focusable = false;
				_playerContainer.Clickable = false;
				_playerContainer.Enabled = false;
				_playerLayout = new WindowManagerLayoutParams (
					ViewGroup.LayoutParams.MatchParent,
					ViewGroup.LayoutParams.WrapContent,
					WindowManagerTypes.Phone,
					WindowManagerFlags.NotFocusable | WindowManagerFlags.NotTouchModal,
					Format.Translucent) { Gravity = GravityFlags.Left | GravityFlags.Bottom };
				_playerContainer.LayoutParameters = _playerLayout;
				_playerContainer.SetGravity (GravityFlags.Bottom);
				var skinHeight = _playerSkin.View.MeasureHeight(SystemInfo.ScreenWidth);
				// This places the container's top so the measured skin ends at the bottom edge,
				// allowing for the status bar height.
				_playerContainer.SetY(SystemInfo.ScreenHeight - UIManager.StatusBarHeight - skinHeight);


				try
				{
					(UIManager.ContentView as ViewGroup).AddView(_playerContainer, _playerLayout);
				}
				catch (Exception e)						
				{
					Log.Info("Error displaying MusicPlayer: {0}", e.ToString());
				}
			}

			// The button is pinned to the top-left of its own container, because the container's
			// Y, set in CalculateButtonLayout, does the vertical positioning.
			_playerSkin.ShowButton.SetMargins (0, 0, 0, 0);
			(_playerSkin.ShowButton.LayoutParameters as FrameLayout.LayoutParams).Gravity = GravityFlags.Left | GravityFlags.Top;
			// OnShow is wired here, not in WireControlEvents, so the ShowButton still works while
			// hidden, when control events are unwired. Remove detaches it.
			_playerSkin.OnShow += AudioService.ShowMusicPlayer;
			_playerSkin.ShowButton.Visibility = ViewStates.Gone;
			_playerSkin.View.DrawingCacheEnabled = true;
			_playerSkin.ShowButton.DrawingCacheEnabled = true;
			//Set High Z-Index to bring our view / playerbutton in to focus.
			_playerSkin.View.AddTo (_playerContainer, int.MaxValue);
			_playerSkin.ShowButton.AddTo(_buttonContainer, int.MaxValue);
			_playerSkin.View.FadeIn (400);
			// This subscription lasts while _displayed is true. Remove detaches it, and so does
			// Show before it rebuilds.
			UIManager.OnKeyboardChanged += UIManager_OnKeyboardChanged;
		}

		/// <summary>
		/// Unlike Hide, this tears the containers down. Events are unwired only if still logically
		/// shown, and views are removed only if they were attached.
		/// </summary>
		public void Remove ()
		{
			if (IsDisplayed)
			{
				UnWireControlEvents ();
				UnWireAudioEvents ();
			}
			IsDisplayed = false;

			if (!_displayed)
				return;
			_displayed = false;

			_playerSkin.OnShow -= AudioService.ShowMusicPlayer;
			UIManager.OnKeyboardChanged -= UIManager_OnKeyboardChanged;
			// Each fade-out callback rechecks _displayed. If Display runs again within the 400 ms
			// fade, the callback leaves the freshly attached containers alone.
			UIManager.Execute (() => 
				{
					// remove view from container when is not destroyed
					if (!_playerSkin.View.IsDestroyed ())
					{
						_playerSkin.View.FadeOut (400, () => 
						{
							if (_displayed)
								return;
							try 
							{ 
								_playerContainer.RemoveFromParent ();
							}
							catch (Exception e) 
							{ 
								// Removal errors are only logged. The container is destroyed and
								// nulled either way, so the next Display creates a new one.
								Log.Info ("Error removing music player container: {0}", e.ToString ());
							}
							// destroy player container itself
							_playerContainer.Destroy();
							_playerContainer = null;
						});
					} 
					else 
					{
						try 
						{ 
							_playerContainer.RemoveFromParent ();
						}
						catch (Exception e) 
						{ 
							Log.Info ("Error removing music player container: {0}", e.ToString ());
						}
						// destroy player container itself
						_playerContainer.Destroy();
						_playerContainer = null;
						
					}

					// remove show button from container when it is not destroyed
					if (!_playerSkin.ShowButton.IsDestroyed ())
					{
						_playerSkin.ShowButton.FadeOut (400, () =>
						{
							if (_displayed)
								return;
							try 
							{ 
								_buttonContainer.RemoveFromParent ();
							}
							catch (Exception e) 
							{ 
								Log.Info("Error removing music player button container: {0}", e.ToString()); 
							}
							_buttonContainer.Destroy();
                            _buttonContainer = null;
                        });
					} 
					else 
					{
						try 
						{ 
							_buttonContainer.RemoveFromParent ();
						}
						catch (Exception e) 
						{ 
							Log.Info("Error removing music player button container: {0}", e.ToString()); 
						}
						_buttonContainer.Destroy();
						_buttonContainer = null;
					}

					// dispose button layout when it is not disposed
					if (!_buttonLayout.IsDisposed ())
					{
						_buttonLayout.Dispose ();
						_buttonLayout = null;
					}

					// dispose player layout when it is not disposed
					if (!_playerLayout.IsDisposed ())
					{
						_playerLayout.Dispose ();
						_playerLayout = null;
					}
				});
		}
		#endregion

		#region IMusicPlayer Members

		/// <summary>
		/// If the containers had to be moved to a new content view, nothing else happens. Otherwise
		/// events are wired and the skin is filled with current state before any animation. The
		/// player is rebuilt when it was never attached or the skin is new, and slid in otherwise.
		/// </summary>
		public void Show()
		{
			if (HandledMusicPlayerShowStatus())
				return;

			if (IsDisplayed)
				return;

			IsDisplayed = true;
			bool newPlayer = InitSkin();
			WireControlEvents();
			WireAudioEvents();
			UpdateNowPlaying ();
			UpdatePlaybackControls ();
			UpdatePlaybackInfo();

			if(!_displayed || newPlayer)
			{
				// A new skin while the containers are marked attached means the old views are
				// gone. Clearing _displayed and the keyboard handler lets Display run in full
				// without subscribing twice.
				if (_displayed)
				{
					_displayed = false;
					UIManager.OnKeyboardChanged -= UIManager_OnKeyboardChanged;
				}
				Display();
			}
			else
				AnimateIn ();
		}

		/// <summary>
		/// Handles the music player show status.
		/// returns true, if nothing more to do in calling function
		/// </summary>
		/// <returns><c>true</c>, if music player show status was handled, <c>false</c> otherwise.</returns>
		private bool HandledMusicPlayerShowStatus()
		{
			var contentView = UIManager.ContentView;

			// This applies when both containers exist but the current content view is not their
			// parent. They are re-added there, and Show returns before wiring events or setting
			// IsDisplayed.
			if (contentView != null && _playerContainer != null && contentView != _playerContainer.Parent)
			{
				//in fragments the playercontainer "never gets" a parent, when switching back, so the track bar is visible until the controller destroys with view
				_playerContainer.RemoveFromParent();
				_buttonContainer.RemoveFromParent();
				(UIManager.ContentView as ViewGroup).AddViews(_playerContainer, _buttonContainer);
					
				return true;
			}
	
			return false;
		}

		/// <summary>
		/// Hide keeps the containers attached and only slides the player away, leaving the
		/// ShowButton visible so Show can AnimateIn.
		/// </summary>
		public void Hide()
		{
			if (!IsDisplayed)
				return;

			IsDisplayed = false;
			UnWireControlEvents ();
			UnWireAudioEvents ();
			AnimateOut ();
		}

		private void AnimateIn()
		{
			_playerContainer.Visibility = ViewStates.Visible;
			// The button container goes to full width while the player is in. AnimateOut wraps it
			// back afterwards.
			_buttonContainer.MatchParentWidth ();
			if (!_buttonContainer.IsDestroyed () && _buttonContainer.Parent != null)
				(UIManager.ContentView as ViewGroup).UpdateViewLayout (_buttonContainer, _buttonContainer.LayoutParameters);
			Animate (-SystemInfo.ScreenWidth, 0, null, 500L);
		}

		private void AnimateOut()
		{
			_playerSkin.ShowButton.Visibility = ViewStates.Visible;
			Animate (0, -SystemInfo.ScreenWidth, () => 
			{
			    try
			    {
			        if (!_buttonContainer.IsDestroyed() && _buttonContainer.Parent != null)
			        {
			            _playerContainer.Visibility = ViewStates.Gone;
			            //Re-"WrapContent" the width of the _buttonContainer (RelativeLayout), 
			            //Because _buttonContainer can be touched (=empty!) behind the "ShowButton"
			            _buttonContainer.WrapContentWidth();
			            (UIManager.ContentView as ViewGroup).UpdateViewLayout(_buttonContainer,
			                _buttonContainer.LayoutParameters);
			        }
			    }
			    catch (Exception e)
			    {
			        Log.Info("Error hiding MusicPlayer: {0}", e.ToString());
			    }
			});
		}

		/// <summary>
		/// Both views move on x together, with the button offset by one screen width. With a width
		/// of 1080, AnimateIn moves the skin from -1080 to 0 and the button from 0 to 1080, so the
		/// button leaves to the right as the player enters from the left. AnimateOut runs the
		/// reverse.
		/// </summary>
		private void Animate(int from, int to, Action onComplete = null, long duration = 500L)
		{
			var width = SystemInfo.ScreenWidth;
			var animator = ObjectAnimator.OfFloat(_playerSkin.View, "x", from, to);
			var animator2 = ObjectAnimator.OfFloat(_playerSkin.ShowButton, "x", from + width, to + width);
			var set = new AnimatorSet();
			set.PlayTogether(new Animator[] { animator, animator2 });
			set.SetDuration(duration);
			if (onComplete != null)
			{
				// onComplete is wrapped in an AnimatorListener only when one is given, so
				// AnimateIn adds no listener.
				set.AddListener(new AnimatorListener(onComplete));
			}
			set.Start();
		}

		#endregion


	}
}

/*
 * Shows a tabbed, paged list of applications in three groups and manages a live-view connection
 * toggle in the action bar. OnCreate adds the toggle, subscribes to launch events, and binds a
 * fragment adapter to the pager and tab indicator, so each page builds a list fragment for its
 * group. OnResume either drops or auto-starts the remote viewer connection, depending on whether a
 * dream app was pending, and then clears it. Remote viewer state changes lead to toasts, a
 * designer-selection dialog or a delayed disconnect, and each change ends by refreshing the
 * toggle's checked state. When an application is launched, the activity finishes.
 */
using System;
using Android.App;
using Android.OS;
using System.Collections.Generic;
using Android.Support.V4.App;
using Pelvedor.Controls;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Hardware;
using ICSharpCode.SharpZipLib.Zip;
using Android.Support.V4.View;
using Pelvedor.DataModel;

namespace Pelvedor
{
	[Activity(WindowSoftInputMode=SoftInput.StateHidden | SoftInput.AdjustResize,ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
	class KnownApplicationsListActivity:BaseDesignerActivity<LinearLayout>
	{
		const int MENU_REFRESH_ID=0;
		
		IMenu optionMenu;
		
		/// <summary>
		/// Static, so it is shared across instances; every resume sets it back to false.
		/// </summary>
		static internal bool IsLoadingApp;
		FragmentAdapter<AppSelectionType> mAdapter;
		ViewPager mPager;
		TabPageIndicator mIndicator;

		/// <summary>
		/// The order of this list sets the tab order (0 Own, 1 Invited, 2 Demo), and
		/// GetFragmentTitle indexes it by pager position.
		/// </summary>
		List<AppSelectionType> currentSelectionTypes;
		
		ToggleButton toggleLiveView;
		
		LiveViewConnectDialog liveviewDialog;

		PulseTimer delayedConnectDesignerMessage;
		
		/// <summary>
		/// True once the user has pressed the toggle. The value is kept in the session under
		/// "user.choseliveview" and stops AutoConnectLiveview from acting.
		/// </summary>
		bool userChoseLiveview;

		PulseTimer delayedConnectionTimer;
		
		public KnownApplicationsListActivity() : base (Resource.Layout.KnownApplicationsListLayout, Resource.Drawable.button_plus_icon)
		{
		}
		
		public KnownApplicationsListActivity (IntPtr ptr,global::Android.Runtime.JniHandleOwnership ownership) : base (ptr, ownership)
		{
		}
		
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			
			// Subscribes to viewer state changes; only users with live view enabled get the toggle
			// in the action bar.
			AddLiveView();

			Runtime.Instance.ApplicationLaunched+=HandleApplicationLaunched;
			
			currentSelectionTypes = new List<AppSelectionType>();
			currentSelectionTypes.Add(AppSelectionType.Own);
			currentSelectionTypes.Add(AppSelectionType.Invited);
			currentSelectionTypes.Add(AppSelectionType.Demo);

			mAdapter = new FragmentAdapter<AppSelectionType>(
				SupportFragmentManager, currentSelectionTypes, GetItem);
		        mAdapter.OnGetTitle = GetFragmentTitle;

			mPager = FindViewById<ViewPager>(Resource.Id.pager);
			mPager.Adapter = mAdapter;
			mIndicator = FindViewById<TabPageIndicator>(Resource.Id.indicator);
			mIndicator.layoutTab = Resource.Layout.TabTextView;
			mIndicator.SetViewPager(mPager);
		}
		
		protected override void OnResume ()
		{
			base.OnResume ();
			IsLoadingApp=false;
			
			// Removing the handler before adding it keeps a single subscription, even though
			// AddLiveView already subscribed during OnCreate.
			AppData.RemoteViewer.StateChanged-=HandleRemoteViewerState;
			AppData.RemoteViewer.StateChanged+=HandleRemoteViewerState;
						
			// Any exception in this block is swallowed, so UpdateControlsInternal below still
			// runs.
			try
			{
				// A non-empty DreamApp leads to stopping a live connection and telling the user
				// how to reconnect. Otherwise, an auto-connect is attempted.
				if ((AppData.MitaDex.DreamApp ?? ApplicationInfo.Empty)!=ApplicationInfo.Empty)
				{
					if (AppData.RemoteViewer.Connected)
					{
						AppData.RemoteViewer.Stop(false);
						this.RunOnUiThread(()=>{ Toast.MakeText(this,"Your phone is now in manual mode and disconnected. Press this button to reconnect." ,ToastLength.Long).Show();});
					}
				}
				else
				{
					AMUser.Current.LiveViewAutoConnect = true; //always enabled at the start
					if (AMUser.Current.LiveViewAutoConnect)
					{
						// AutoConnectLiveview still does nothing if the user already made a manual
						// live-view choice.
						AutoConnectLiveview(true);
					}
				}

				// Clearing DreamApp means the next resume takes the auto-connect branch unless
				// DreamApp is set again.
				AppData.MitaDex.DreamApp=ApplicationInfo.Empty;
			}
			catch( Exception)
			{
			}
						
			UpdateControlsInternal();
		}
		
		protected override void OnPause ()
		{
			base.OnPause ();
			AppData.RemoteViewer.StateChanged-=HandleRemoteViewerState;
			
			actionbar.HideProgressBar();
		}
		
		/// <summary>
		/// Adapter callback: maps the pager position to its selection type through
		/// DataExtensions.FromIndex and wraps that type in a new list fragment.
		/// </summary>
		Fragment GetItem(int position, IList<AppSelectionType> elements)
		{
			return new KnownApplicationListFragment(DataExtensions.FromIndex(elements, position));
		}
		
		/// <summary>
		/// A type not matched by the switch gives an empty title; position must be a valid index
		/// into currentSelectionTypes.
		/// </summary>
		string GetFragmentTitle(int position)
		{
			AppSelectionType type = currentSelectionTypes[position];
			string title = "";
			switch (type)
			{
				case AppSelectionType.Own:  title = L.S["Own"]; break;
			        case AppSelectionType.Invited: title = L.S["Invited"]; break;
				case AppSelectionType.Demo: title = L.S["Demo"]; break;
			}
			return title;
		}
				
		void HandleApplicationLaunched(ApplicationInfo obj)
		{
			// Unsubscribes before finishing, so a later launch event does not reach this activity.
			Runtime.Instance.ApplicationLaunched-=HandleApplicationLaunched;
			Finish();
		}
		
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			
			// After the base back handling, navigation goes to LoginActivity and this activity
			// finishes.
			StartActivity(new global::Android.Content.Intent(this,typeof(LoginActivity)));
			Finish();
		}
		
		ToggleButton CreateLiveViewToggle ()
		{
			float scale = Resources.DisplayMetrics.Density;
			
			var toggle = new ToggleButton (this);
			toggle.SetBackgroundDrawable(ImageHandler.GetResourceDrawable(Resource.Drawable.space));
			
			toggle.TextOn = string.Empty;
			toggle.TextOff = string.Empty;
			toggle.Checked = false;
			
			// Converts dp to pixels, rounding to nearest: at density 2.0, 2 * 2 + 0.5 = 4.5, which
			// truncates to 4 px.
			int padding = (int)(2 * scale + 0.5f);
			toggle.SetPadding(padding, 0, padding, 0);
			
			int height = (int)(34 * scale + 0.5f);
			var drawable = Resources.GetDrawable(Resource.Drawable.liveview_logo);
			// Keeps the logo's aspect ratio at the fixed height: a 200x100 logo at a height of 68
			// px gives a width of 136.
			int width = (int)(drawable.IntrinsicWidth * (float)height / drawable.IntrinsicHeight);
									
			toggle.LayoutParameters = new LinearLayout.LayoutParams(width, height)
			{
				Gravity=GravityFlags.CenterVertical,
			};

			toggle.Click+=ToggleLiveView;
			
			this.toggleLiveView = toggle;
			return toggle;
		}
		
		void AddLiveView ()
		{
			AppData.RemoteViewer.StateChanged += HandleRemoteViewerState;
			
			// Without live view no toggle is created and toggleLiveView stays null, which
			// UpdateControlsInternal checks for. The StateChanged subscription above still
			// happens.
			if (Session.Current.User==null || !Session.Current.User.LiveViewEnabled) return;
			
			// Restores the manual choice that ToggleLiveView saved in the session.
			this.userChoseLiveview = MitaDex.Global.DBBool(Session.Current["user.choseliveview"]);

			var toggle = CreateLiveViewToggle();
			actionbar.AddCustomButtonView("liveview",toggle,-1);
			
			UpdateControls();
		}
		
		void HandleRemoteViewerState (int state)
		{
			var status = (RemoteViewerBase.ConnectionState)state;
			
			switch (status)
			{
				case RemoteViewerBase.ConnectionState.Initializing:
				case RemoteViewerBase.ConnectionState.Connecting:
				case RemoteViewerBase.ConnectionState.Connected:
				case RemoteViewerBase.ConnectionState.DesignerPresent:
					// The designer count picks the reaction. With zero designers while Connected,
					// the viewer stops at once if there was no manual choice, or else after a 4 s
					// delay. One designer gives a toast. More than one opens a selection dialog.
					switch (AppData.RemoteViewer.AvailableDesigners.Items.Count)
					{
						case 0: 
							if (status == RemoteViewerBase.ConnectionState.Connected)
							{
								if (this.userChoseLiveview == false)
								{
									AppData.RemoteViewer.Stop(false);	
								}
								else
								{
									System.Log.Trace("Liveview -> 0 designer, dropping connection after 2 sec");
									// The delegate checks again after the delay: a pending
									// DreamApp or a designer that appeared in the meantime cancels
									// the stop.
									this.delayedConnectDesignerMessage = PulseTimerManager.CreateDelayedAction(TimeSpan.FromMilliseconds(4000),delegate {
										if ((AppData.MitaDex.DreamApp ?? ApplicationInfo.Empty) != ApplicationInfo.Empty) return;
										if (AppData.RemoteViewer.AvailableDesigners.Items.Count>0) return; //we can be connected now.....
                                                                                AppData.RemoteViewer.Stop(false);
                                                                                this.RunOnUiThread(() => { Toast.MakeText(this, string.Format("You need to connect in your browser as: {0}",AMUser.Current.EmailAddress), ToastLength.Long).Show(); });
                                                                        });
								}
							}
							break;
						case 1: 
							System.Log.Trace("Liveview -> 1 designer");
							this.RunOnUiThread(() => { Toast.MakeText(this,"Your app is now automagically connected to your browser." ,ToastLength.Long).Show();});
							break;
						default:
							System.Log.Trace("Liveview -> {0} designers, show popup window",AppData.RemoteViewer.AvailableDesigners.Items.Count);
							this.RunOnUiThread(
								() =>
							{
								// Only one dialog is shown at a time; DismissEvent clears the
								// field, so a later multi-designer state can show the dialog
								// again.
								if (liveviewDialog==null)
								{
									liveviewDialog = new LiveViewConnectDialog(this);
									liveviewDialog.DismissEvent+=delegate {
										liveviewDialog=null;
									};
									liveviewDialog.Show();
								}
							});
							break;
					}
					break;
				case RemoteViewerBase.ConnectionState.Disconnected:
					System.Log.Trace("Liveview -> Connection lost");
					break;
			}
			// Runs for every state, Disconnected included, so the toggle follows the connection.
			UpdateControls ();
		}
		
		/// <summary>
		/// setting is the target state: true connects and false stops.
		/// </summary>
		internal void AutoConnectLiveview(bool setting)
		{
			if (AMUser.Current.LiveViewAutoConnect==false) return;
			if (this.userChoseLiveview == true) return;
			StartStopLiveview(setting);
		}
		
		void StartStopLiveview(bool setting)
		{
			// Does nothing when the viewer is already in the requested state, so repeated calls do
			// not restart the viewer.
			if (setting==AppData.RemoteViewer.Connected)
				return;
			
			if (setting)
			{
				AppData.RemoteViewer.StartWithUser(Session.Current.User);
			}
			else
			{
				AppData.RemoteViewer.Stop(true);
			}

			UpdateControls();
		}
		
		void ToggleLiveView (object sender, EventArgs e)
		{
			// Marks the choice as manual and stores it, which turns off auto-connect and switches
			// the zero-designer case to the delayed stop.
			this.userChoseLiveview = true;
			Session.Current["user.choseliveview"] = this.userChoseLiveview;
			StartStopLiveview(!AppData.RemoteViewer.Connected);
		}
		
		void UpdateControls ()
		{
			// Sends the refresh through UIManager.Execute; the remote viewer's state handler is
			// one of the callers.
			UIManager.Execute(() => { UpdateControlsInternal(); });
		}
		
		void UpdateControlsInternal ()
		{
			if (toggleLiveView==null) return;
			toggleLiveView.Checked = AppData.RemoteViewer.Connected;
		}
		
		protected override void OnDestroy ()
		{
			Runtime.Instance.ApplicationLaunched-=HandleApplicationLaunched;
		
			// Detaches the click handler from the toggle through NotDisposed before base teardown.
			toggleLiveView.NotDisposed(b=>{
				b.Click-=ToggleLiveView;
			});
			
			base.OnDestroy ();
		}		
		
	}
}

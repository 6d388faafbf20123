/*
 * An Android activity that, when the launching intent's action-bar extra is true (the default),
 * builds an action bar and an ads container and wraps every view given to SetContentView or
 * AddContentView in a RelativeLayout holding the content, the bar and the ads container. The flag
 * APL is read in OnCreate and then gates action bar setup in YQN, OnCreate, OnResume and view
 * wrapping. When OverlayMode is false, content is pushed down by the bar height while the bar is
 * shown and reset to zero while it is hidden. Tapping the info button opens a popup whose menu
 * items are mapped to actions in a dictionary that the nested listener looks up on click.
 */
using ScreenOrientation = Android.Content.PM.ScreenOrientation;
using A;
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Controls.ActionBar;

namespace TORDATIA
{
	/// <summary>
	/// This Activity manages Application content.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
	internal class BCN : WW, HW
	{
		#region Properties

		/// <summary>
		/// Holds the unwrapped view last passed to PrepareContentView, including null; the bar
		/// offset is applied to this view, not to the wrapper.
		/// </summary>
		private View contentView;
		public View ContentView
		{
			get { return contentView; }
			private set { contentView = value; }
		}

		/// <summary>
		/// Determines whether the content stays under the action bar instead of being offset by it.
		/// </summary>
		public bool OverlayMode { get; set; }

		/// <summary>
		/// Built by CreateAdsContainer and rebuilt by WrapContentView whenever it is found
		/// destroyed.
		/// </summary>
		private FrameLayout adsContainer;

		public FrameLayout AdsContainer
		{
			get
			{ return adsContainer; }
			set
			{ adsContainer = value; }
		}
		#endregion

		internal override void SLN()
		{
		    // Android requires window features to be requested before any content is added, so
		    // this must run ahead of SetContentView.
		    RequestWindowFeature(WindowFeatures.NoTitle);
		    RequestedOrientation = ScreenOrientation.Portrait;
		}

		#region AMActionBar

		private AMActionBar actionBar;
		public AMActionBar AMActionBar
		{
			get { return actionBar; }
			private set { actionBar = value; }
		}

		/// <summary>The action bar enabled xml name.</summary>
		public const string KPL = "actionbar_enabled";
		
		/// <summary>
		/// Raw heights; ActionBarHeight picks 94 when OJK.N(56028) equals EU.TL(null), otherwise
		/// 44, and converts the choice through AndroidExtensions.Ios.
		/// </summary>
		const int LargeActionBarHeight = 94;
		const int DefaultActionBarHeight = 44;

		internal int ActionBarHeight => Pelvedor.AndroidExtensions.Ios(OJK.N(56028) == EU.TL((GPL)null) ? LargeActionBarHeight : DefaultActionBarHeight);
		
		/// <summary>
		/// Assigned before base.OnCreate so the flag is already set for anything that call
		/// triggers.
		/// </summary>
		protected bool APL;
		protected override void YQN()
		{
			base.YQN();
			if (APL)
			{
				if (ApplicationItem != null)
				{
					// The height is stored on OT before the bar is built, because the AMActionBar
					// constructor receives that same OT.
					ApplicationItem.OT.C = ActionBarHeight;
					CreateActionBar();
					CreateAdsContainer();
				}
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			// A missing extra counts as enabled.
			this.APL = this.Intent.GetBooleanExtra(BaseActionBarActivity.ACTIONBAR_ENABLED_EXTRA, true);
			base.OnCreate(bundle);

			if (APL)
			{
				InitializeActionBar();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (APL)
			{
				YIN();
			}

		}

		protected override void OnPause()
		{
			base.OnPause();
			DY.N(AY.Q);
		}

		protected override void OnDestroy()
		{
			// The bar is released and the property cleared before the base teardown runs.
			AMActionBar.Destroy();
			AMActionBar = null;
			base.OnDestroy();
		}

		internal void YIN()
		{
			// The bar is restyled only when the parent activity implements HW and is not an HLL.
			if (this.Parent is HW parent)
			{
				if (!(parent is HLL)) AMActionBar.Style(ApplicationItem, false);
			}
		}

		void ApplyActionBarOffset()
		{
			// The return value of J is not used; only its effect on ContentView matters.
			if (this.OverlayMode == false)
			{
				var d = ContentView.J(ActionBarHeight);
			}
		}

		void RemoveActionBarOffset()
		{
			if (this.OverlayMode == false)
			{
				var c = ContentView.J(0);
			}
		}


		/// <summary>
		/// Sets the name of the application.
		/// </summary>
		/// <param name='name'>
		/// Name of Application.
		/// </param>
		internal void FQN(string name)
		{
			AMActionBar.NotDestroyed(a => a.SetTitle(name));
		}

		internal void BIN()
		{
			// Showing and offsetting go together, and CIN reverses both, so content stays aligned
			// with the bar's visibility.
			var hidden = AMActionBar.NotDestroyed(a => a.Visibility = ViewStates.Visible);
			ApplyActionBarOffset();
		}

		internal void CIN()
		{
			AMActionBar.Visibility = ViewStates.Gone;
			RemoveActionBarOffset();
		}

		#endregion
		
		public BCN()
		{
			// Only this constructor defaults OverlayMode to true; the JNI constructor leaves it at
			// the bool default, false.
			OverlayMode = true;
		}

		public BCN(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		/// <summary>Generates ActionBar.</summary>
		private void CreateActionBar()
		{
			if (ApplicationItem != null)
			{
				// Order matters: construct, style as initialization, then UTN and OIN, whose
				// opposite CSL.N checks mean exactly one of the back button or the info button is
				// added.
				AMActionBar = new AMActionBar(this, ApplicationItem.OT);
				AMActionBar.Style(ApplicationItem, isInitialization: true);
				UTN();
				OIN();
			}
		}

		private void CreateAdsContainer()
		{
			AdsContainer = new FrameLayout(this).GenerateId() as FrameLayout;
			var layout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
			                                             ViewGroup.LayoutParams.WrapContent);
			// Top placement uses the default height as margin, not ActionBarHeight, so the ads sit
			// just below a bar of the default size, or at the very top when the bar is disabled.
			if (OJK.N(56028) == EU.TL((GPL)null))
			{
				layout.TopMargin = APL ? Pelvedor.AndroidExtensions.Ios(DefaultActionBarHeight) : 0;
				layout.AddRule(LayoutRules.AlignParentTop);
			}
			else
			{
				layout.TopMargin = 0;
				layout.AddRule(LayoutRules.AlignParentBottom);
			}
			AdsContainer.LayoutParameters = layout;
		}
		
		/// <summary>
		/// Registers events of action bar if exists
		/// </summary>
		public void OIN()
		{

			if (CSL.N(ApplicationItem))
			{
				var infoButton = AMActionBar.AddInfoButton(OnInfoButtonClicked);

				// After this the AppInfo entry no longer appears among ApplicationItem's children;
				// ShowInfoMenu reads the AppInfo items from SettingsBuilder instead.
				var removed = ApplicationItem.Children.Remove(QN.AppInfo);
			}
		}
		private void OnInfoButtonClicked()
		{
			ShowInfoMenu();
		}
		private void ShowInfoMenu()
		{
			var infoItems = Pelvedor.SettingsBuilder.arl(QN.AppInfo);
			var anchor = AMActionBar.GetInfoButton();
			// No popup is built when the info button is gone.
			if (!anchor.IsDestroyed())
			{
				var popup = new Android.Support.V7.Widget.PopupMenu(this, anchor);
				// Keys are the IMenuItem objects returned by Menu.Add, so the listener can map a
				// clicked item straight back to its action.
				var actions = new Dictionary<IMenuItem, Action>();
				foreach (var infoItem in infoItems)
					actions[popup.Menu.Add(infoItem.Caption)] = () => UIManager.StartActivity(infoItem, null, null);
				// The permissions entry is always added, while exit is only offered outside
				// single-app mode.
				actions[popup.Menu.Add(PelveDorResource.StringResource.SPLScreenPermissionsButtonTitle)] =
				Pelvedor.PermissionsManager.DisplayAppPermissionSettings;
				if (!KXL.EN.SingleAppMode)
				{
					actions[popup.Menu.Add(PelveDorResource.StringResource.ExitMenueTitle)] = JM.QK;
				}
				popup.SetOnMenuItemClickListener(new MenuItemClickListener(actions));
				popup.Show();
			}
		}

		private void InitializeActionBar()
		{
			AMActionBar.NotDestroyed(a => a.CheckStatusBar());
		}

		protected virtual void UTN()
		{
			if (!CSL.N(ApplicationItem))
			{
				var backButton = AMActionBar.AddBackButton(GoBack, DWButtonType.BackButton);
			}
		}
		
		internal static bool IsUserRegistrationEnabled => QN.IsUserRegistrationEnabled;

		private void AddOptionsMenuItems()
		{
			if (!KXL.EN.SingleAppMode)
			{
				// The numeric arguments are passed as they stand.
				var exitItem = DY.N(PelveDorResource.StringResource.ExitMenueTitle, 2130837650, menuItem =>
				{
					JM.QK();
				}, AY.J, null, TY.T);
			}

			if (IsUserRegistrationEnabled)
			{
				var registrationItem = DY.N(AK.J[OJK.N(22498)], 17301577, menuItem =>
				{
					BX.YL();
				}, AY.J, null, TY.Q);
			}
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			AddOptionsMenuItems();

			DY.N(menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// A true result from DY.N means the item was handled here, so the base handler is
			// skipped.
			if (!DY.N(item))
			{
				return base.OnOptionsItemSelected(item);
			}
			else
			{
				return true;
			}
		}

		private View WrapContentView(View content)
		{
			if (AMActionBar.IsDestroyed())
			{
				CreateActionBar();
			}

			// AddRule is only available on RelativeLayout.LayoutParams, so other or missing params
			// are replaced with match-parent ones.
			if (content.LayoutParameters == null || !(content.LayoutParameters is RelativeLayout.LayoutParams))
				content.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
				                                                           ViewGroup.LayoutParams.MatchParent);

			var contentLayout = content.LayoutParameters as RelativeLayout.LayoutParams;
			if (EU.TL)
			{
				if (AdsContainer.IsDestroyed())
				{
					CreateAdsContainer();
				}

				// The content is constrained above the ads container only when this second
				// comparison holds; otherwise they may overlap.
				if (OJK.N(56035) == EU.TL((GPL)null))
				{
					contentLayout.AddRule(LayoutRules.Above, AdsContainer.Id);
				}
			}

			content.LayoutParameters = contentLayout;
			var container = new RelativeLayout(this)
			{
				LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
				                                                   ViewGroup.LayoutParams.MatchParent)
			};
				// Android rejects adding a view that already has a parent, hence each
				// RemoveFromParent; later children draw over earlier ones, so the bar and the ads
				// sit above the content.
				container.AddView(content.RemoveFromParent());
				container.AddView(AMActionBar.RemoveFromParent());
				container.AddView(AdsContainer.RemoveFromParent());

				ApplyActionBarOffset();
			return container;
		}

		private View PrepareContentView(View view)
		{
			ContentView = view;
			// A null view is recorded and returned unwrapped; with the flag off, a view also
			// passes through untouched.
			if (view == null)
			{
				return null;
			}
			if (APL)
			{
				view = WrapContentView(view);
			}
			return view;
		}

		public override void SetContentView(View view)
		{
			base.SetContentView(PrepareContentView(view));
		}

		public override void AddContentView(View view, ViewGroup.LayoutParams @params)
		{
			base.AddContentView(PrepareContentView(view), @params);
		}

		public override void SetContentView(View view, ViewGroup.LayoutParams @params)
		{
			base.SetContentView(PrepareContentView(view), @params);
		}

		private void GoBack()
		{
			UIManager.Back(ApplicationItem, this, true);
		}

		private sealed class MenuItemClickListener : Java.Lang.Object, Android.Support.V7.Widget.PopupMenu.IOnMenuItemClickListener
		{
			private Dictionary<IMenuItem, Action> actions;

			internal MenuItemClickListener(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			internal MenuItemClickListener(Dictionary<IMenuItem, Action> actions)
			{
				this.actions = actions;
			}

			/// <summary>
			/// Every click is reported as consumed, and the mapped action is run through WG.Q.
			/// </summary>
			public bool OnMenuItemClick(IMenuItem item)
			{
				WG.Q(actions[item]);
				return true;
			}
		}
	}
}

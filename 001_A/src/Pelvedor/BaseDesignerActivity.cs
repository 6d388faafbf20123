/*
 * A generic base activity that shows a layout and finds its root view as TRoot, then puts an
 * action bar at the top of that root and hands control to subclasses through Initialize. The
 * layout and root ids come only from the (int, int) constructor and are read in OnCreate, so that
 * constructor must be the one used. On every resume, the activity records itself as the current
 * activity, calls AMApplication.Wakeup, applies the theme and resets the title; pausing calls
 * AMApplication.Sleep. FindView caches every lookup in handles, and OnDestroy later calls Destroy
 * on each cached view unless preventDestroy is set.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.Controls.ActionBar;
using Android.Support.V4.App;

namespace Pelvedor
{
	/// <summary>
	/// ConfigurationChanges lists orientation, keyboard and screen-size changes, so Android
	/// delivers these to the running activity instead of recreating it.
	/// </summary>
	[Activity(WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
	internal class BaseDesignerActivity<TRoot> : FragmentActivity, IApplyDesignerTheme where TRoot:View
	{
		/// <summary>
		/// Cache for FindView, keyed by resource id; OnDestroy destroys its non-null entries.
		/// </summary>
		Dictionary<int, View> handles = new Dictionary<int, View>();
		/// <summary>
		/// Layout resource passed to SetContentView and id of the view returned as rootView; both
		/// stay 0 unless the two-int constructor runs.
		/// </summary>
		int layout, root;

		protected TRoot rootView;
		/// <summary>
		/// When true, OnDestroy leaves the views cached in handles undestroyed.
		/// </summary>
		protected bool preventDestroy;
		protected AMActionBar actionbar;

		#region Constructors

		public BaseDesignerActivity() : base()
		{
		}

		public BaseDesignerActivity(int layout, int root): this()
		{
			this.layout = layout;
			this.root = root;
		}

		public BaseDesignerActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		#endregion

		#region Android lifecycle


		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			Init ();
		}

		protected override void OnStart()
		{
			// Set here and again in OnResume, so the activity is current from start through
			// resume.
			Runtime.ApplicationInstance.CurrentActivity = this;
			base.OnStart ();
		}

		protected override void OnResume ()
		{
			base.OnResume ();

			// Paired with AMApplication.Sleep in OnPause.
			AMApplication.Wakeup ();

			Runtime.ApplicationInstance.CurrentActivity = this;

			ApplyDesignerTheme ();

			DisplayActionBar ();
		}

		protected override void OnPause ()
		{
			base.OnPause ();

			AMApplication.Sleep ();
		}

		#endregion

		#region Initialization

		void Init()
		{
			// Must come before SetContentView, because Android rejects window features requested
			// after content is set.
			RequestWindowFeature (WindowFeatures.NoTitle);
			RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
			SetContentView (layout);

			// Going through FindView puts the root in handles, so it is destroyed along with the
			// other cached views.
			rootView = FindView<TRoot> (root);

			// Support action bar setup
			SetupActionBar();

			// Runs last, so subclass overrides can rely on rootView and actionbar being set.
			Initialize();
		}

		protected virtual void SetupActionBar()
		{
			// The fixed Id is what HandleActionbarPosition uses as the anchor for its Below rule.
			actionbar = new AMActionBar (this, new Style(null)) {
                Id = 54321
			};

			// Add the action bar to the root view
			if (rootView is ViewGroup) {
				((ViewGroup)(View)rootView).AddView (actionbar, 0);    
			}
            HandleActionbarPosition();
		}

        void HandleActionbarPosition() {
            if (rootView is RelativeLayout) {
                var relativeLayout = (RelativeLayout)(View)rootView;
                // After the insert at 0, index 1 is the first child from the layout. Example: a
                // RelativeLayout holding only a ListView becomes [actionbar, ListView], and the
                // ListView is laid out below the bar so the bar does not overlap it. Other
                // children are not moved.
                var chld = relativeLayout.GetChildAt(1);
                if (chld != null) {
                    // Params of another type are discarded and replaced with match_parent params
                    // before the rule is added.
                    var previousLayoutParams = chld.LayoutParameters as RelativeLayout.LayoutParams ?? new RelativeLayout.LayoutParams(
                                               ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent
                                           );
                    previousLayoutParams.AddRule(LayoutRules.Below, actionbar.Id);
                    chld.LayoutParameters = previousLayoutParams;
                }
            }
        }

		void DisplayActionBar()
		{
			actionbar.SetTitle ("PelveDor");
		}

		void RemoveActionBar()
		{
			actionbar.DestroyBackground (true);
		}

		protected void SetActionBarTitle(string title)
		{
			actionbar.SetTitle (title);
		}

		protected virtual void Initialize()
		{
		}

		protected void AddFragment<TFragment>(TFragment instance, int id) where TFragment:global::Android.Support.V4.App.Fragment
		{
			SupportFragmentManager.BeginTransaction ().Add (id, instance).Commit ();
		}

		/// <summary>
		/// Caches lookups by id. A cached null is looked up again and its entry replaced.
		/// </summary>
		protected TView FindView<TView>(int id) where TView:View
		{
			// The explicit cast on return throws InvalidCastException if the id was first cached
			// under an unrelated view type.
			lock (handles) {
				if (handles.ContainsKey (id)) {
					var view = handles [id];
					if(view != null)
						return (TView)view;
				}

				handles [id] = base.FindViewById<TView> (id);
				return (TView)handles [id];
			}
		}

		#endregion

		#region Memory handling

		protected object cleaupLock = new object();
		protected override void OnDestroy ()
		{
			lock (cleaupLock) {
				rootView.DestroyBackground ();
				try{
		            if(actionbar != null)
		                actionbar.RemoveAllActions();
		        } catch (NullReferenceException) {
		        }
			}

			// Each non-null cached view is destroyed, including rootView, which entered the cache
			// through FindView.
			if (!preventDestroy && handles != null)
			{
				foreach (var hPair in handles)
				{
					if(hPair.Value != null)
						hPair.Value.Destroy();
				}
			}

			base.OnDestroy ();
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
		}

		#endregion

		#region IApplyDesignerTheme implementation

		public virtual void ApplyDesignerTheme()
		{
			// Return when already disposed
			if (MemoryUtils.IsDisposed (this))
				return;

			if (!MemoryUtils.IsDisposed (rootView)) {
				rootView.SetBackgroundImage ("clean_background_bg_image");
			}

			if (!MemoryUtils.IsDisposed (actionbar)) {
				DesignerThemeExtensions.SetTextColor (actionbar.TitleView, "primary_text_color");
				actionbar.TitleView.Gravity = GravityFlags.Center;
				actionbar.TitleView.SetDesignerFont ();
			}
		}
		#endregion
	}
}

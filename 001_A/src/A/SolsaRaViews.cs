/*
 * Hosts separately loaded activities inside fragments and forwards fragment lifecycle steps to
 * them. ActivityFragment takes an Intent from its constructor or from Arguments, has an
 * ActivityLoader load it into a BackgroundActivity, and maps resume, pause, stop and view
 * destruction onto the loader by activity Id. ApplicationItemFragment builds that Intent from a
 * GPL item and keeps its OKN flag pushed to the hosted activity. StackedActivityFragment parks
 * hosted activities in a static pool instead of destroying them until MarkOverridden is called.
 * StackedViewPagerFragment sets its pager's CurrentItem from KE's EL when that is positive.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Pelvedor;
using Pelvedor.Core.Navigation;

namespace A
{
	#region Fragments

	internal sealed class StackedViewPagerFragment:PAK
		{

			#region Constructors

			/// <summary>
			/// Parameterless form used for re-creation: no adapter, position 0 and flag true.
			/// </summary>
			public StackedViewPagerFragment() : base((global::Android.Support.V4.View.PagerAdapter)null, 0, true)
			{
			}

			public StackedViewPagerFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public StackedViewPagerFragment(QRN<OO> items = null, int position = 0, bool flag = true)
				: base((global::Android.Support.V4.View.PagerAdapter)items, position, flag)
			{
			}

			#endregion


			#region Properties

			/// <summary>
			/// Gets or sets the items.
			/// </summary>
			internal new global::A.QRN<OO> KE
			{
				// Yields null whenever the base value is not a QRN<OO>, because as is used rather
				// than a cast.
				get => base.KE as QRN<OO>;
				set {
					base.KE = value;
					// The base value is stored before this check, so assigning null still clears
					// it.
					if (value == null) return;
					// When aje reports true for YIN, the pager is left alone here; OnViewCreated
					// repeats the step later.
					if (AndroidExtensions.aje(((MAK<global::Pelvedor.Components.Views.StackedViewPager>)this).YIN) == true) return;
					// Only a positive EL moves the pager; zero or less leaves CurrentItem
					// unchanged.
					if(value.EL>0)((MAK<global::Pelvedor.Components.Views.StackedViewPager>)this).YIN.CurrentItem = value.EL;
				}
			}

			#endregion
			#region Functions



			#region Methods


		/// <summary>
		/// Ons the view created.
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			var items = KE;
			if (items == null)
				return;
			// Repeats the setter's CurrentItem step once the view exists, without the aje check,
			// so a KE assigned before the view was created is applied here.
			if (items.EL > 0)
				((MAK<global::Pelvedor.Components.Views.StackedViewPager>)this).YIN.CurrentItem = items.EL;
		}

	#endregion
	#endregion
		}

	#region Fragment
	[Obsolete("Rewrite your Activity to a Fragment")]
	internal class ActivityFragment:MAK<View>, global::Pelvedor.Core.Navigation.IActivityLoader
		{
			#region Fields
			/// <summary>
			/// Constants
			/// </summary>
			public const string IntentKey="intent";

			private global::Android.Content.Intent intent;
			private BackgroundActivity backgroundActivity;
			private ActivityLoader activityLoader;

			#endregion


			#region Constructors

			public ActivityFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			/// <summary>
			/// ActivityLoader defaults to WBN.X. The handle constructor sets no loader, and
			/// LoadActivity covers that by falling back to WBN.X.
			/// </summary>
			public ActivityFragment()
			{
				ActivityLoader = WBN.X;
			}

			public ActivityFragment(ActivityLoader activityLoader)
			{
				ActivityLoader = activityLoader ?? WBN.X;
			}

			public ActivityFragment(global::Android.Content.Intent intent, ActivityLoader activityLoader = null) : this(activityLoader)
			{
				Intent = intent;
			}

			#endregion


			#region Properties

			/// <summary>
			/// Gets or sets the intent of <see cref="BackgroundActivity"/>.
			/// </summary>
			public global::Android.Content.Intent Intent
			{ get { return intent; } set {intent = value;}}

			/// <summary>
			/// Gets the <see cref="Pelvedor.Core.Navigation.BackgroundActivity"/> related to this class
			/// </summary>
			public BackgroundActivity BackgroundActivity
			{get { return backgroundActivity; } protected set {backgroundActivity = value;}}

			public Pelvedor.Core.Navigation.ActivityLoader ActivityLoader
				{get { return activityLoader;} set { activityLoader = value;	} }

			#endregion
			#region Functions



			public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			{
				try
				{
					// An already loaded activity is reused without a new load: its view is
					// detached from its old parent and returned.
					if (BackgroundActivity != null)
						return BackgroundActivity.View.RemoveFromParent();

					if(OVL != null)AndroidExtensions.C(OVL);
						
					// An Intent set through a constructor or the property takes precedence;
					// Arguments is read only when none is set, under the key from OJK.N(230576).
					if (Intent == null && 
					    Arguments != null && 
					    Arguments.ContainsKey(OJK.N(230576)))
						Intent = (global::Android.Content.Intent)Arguments.GetParcelable(OJK.N(230576));


					// Without an Intent there is nothing to load, and the fragment gets no view.
					if (Intent == null)
						return null;

					BackgroundActivity = LoadActivity();
					// The loaded activity's view is detached and stored in YIN before OVL is
					// returned.
					YIN = BackgroundActivity.View.RemoveFromParent();

					return OVL;
				} catch (Exception E) {
					// Failures are reported through YK.G with the message and the full exception
					// text; the fragment then gets no view and the exception does not propagate.
					_ = YK.G(
						OJK.N(230589),
						E.Message,
						E.ToString());

					return null;
				}
			}

			protected virtual BackgroundActivity LoadActivity()
			{
				// A null ActivityLoader falls back to WBN.X; the exception is thrown only if both
				// are null.
				var activityLoader =  ActivityLoader??WBN.X;
				if(activityLoader == null)
					throw new Exception(OJK.N(230674));
				
				return activityLoader.Load(Intent, null);
			}


			public override void OnAttach(Activity activity)
			{
				base.OnAttach(activity);
			}
			

			public override void OnResume()
			{
				base.OnResume();
				// The hosted activity is resumed after the fragment's own base step.
				ResumeActivity();
			}


			public override void OnViewStateRestored(Bundle savedInstanceState)
			{
				base.OnViewStateRestored(savedInstanceState);
				// Only a restore from saved state resumes here; a first creation passes null and
				// waits for OnResume.
				if(savedInstanceState != null)
					ResumeActivity();
			}


			public override void OnPause()
			{
				// Pause, stop and view destruction reach the hosted activity before the fragment's
				// base step runs, which is the reverse of the resume order.
				PauseActivity();
				base.OnPause();
			}


			public override void OnStop()
			{
				StopActivity();
				base.OnStop();
			}

			public override void OnDestroyView()
			{
				DestroyActivity();
				base.OnDestroyView();
			}


			public override void OnDestroy()
			{
				base.OnDestroy();
			}


			internal virtual void ResumeActivity()
			{
				try
				{
					if (BackgroundActivity != null)
					{
						// The loader is told by Id, then T is applied to the view through
						// NotDestroyed with true; PauseActivity does the same with false.
						ActivityLoader.OnResume(BackgroundActivity.Id);
						_ = AndroidExtensions.NotDestroyed<View, View>(BackgroundActivity.View, view => AndroidExtensions.T(view, true, false));
					}
					else
						_ = YK.U( OJK.N(230719));
				} catch (Exception E) {
					// Errors are not rethrown; they go to Debug with a message formatted from the
					// activity's Id and Activity.
					AndroidExtensions.Debug(E, WG.Q(OJK.N(230883), BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
				}
			}


			internal virtual void PauseActivity()
			{
				try
				{
					if (BackgroundActivity != null)
					{
						// IsRemoving is passed on, so the loader learns whether the fragment is
						// being removed.
						ActivityLoader.OnPause(BackgroundActivity.Id, IsRemoving);
						_ = AndroidExtensions.NotDestroyed<View, View>(BackgroundActivity.View, view => AndroidExtensions.T(view, false, false));
					}
				} catch (Exception E) {
					AndroidExtensions.Debug(E, WG.Q(OJK.N(230970), BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
				}
			}


			internal virtual void StopActivity()
			{
				try
				{
					if (BackgroundActivity != null)
						ActivityLoader.OnStop(BackgroundActivity.Id);
				} catch (Exception E) {
					AndroidExtensions.Debug(E, WG.Q(OJK.N(231055), BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
				}
			}


			internal virtual void DestroyActivity()
			{
				try
				{
					if (BackgroundActivity != null)
						ActivityLoader.OnDestroy(BackgroundActivity.Id, IsRemoving);
				} catch (Exception E) {
					AndroidExtensions.Debug(E, WG.Q(OJK.N(231142), BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
				}

				// Cleared even when the loader call throws, so the next OnCreateView loads a new
				// activity instead of reusing this one.
				BackgroundActivity = null;
			}

			#endregion
		}
	#endregion
	#region Deprecated Fragment
	[Obsolete("All Widgets are Fragments")]
	internal sealed class StackedActivityFragment : global::A.ApplicationItemFragment
		{
			#region Fields
			/// <summary>
			/// Static, so an activity parked by one instance can be picked up by any other;
			/// ClearPool empties it for all instances.
			/// </summary>
			private static System.Collections.Generic.Queue<BackgroundActivity> pool = new Queue<BackgroundActivity>();
			private object item;
			/// <summary>
			/// Stays false until MarkOverridden is called. While false, stop is skipped and
			/// destruction returns the activity to the pool.
			/// </summary>
			private bool isOverridden;

			#endregion


			#region Constructors

			public StackedActivityFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public StackedActivityFragment()
			{
			}

			public StackedActivityFragment(ActivityLoader activityLoader = null) : base(activityLoader)
			{
			}

			public StackedActivityFragment(Context context = null, ActivityLoader activityLoader = null, GPL transition = null)
				: base(transition, context, activityLoader)
			{
			}

			#endregion


			#region Properties

			/// <summary>
			/// Gets or sets the application provided variable
			/// </summary>
			internal object Item
			{get { return item;}set {item = value;}}

			/// <summary>
			/// <inheritdoc/>
			/// </summary>
			public override GPL ApplicationItem { get => base.ApplicationItem; set {
					// A same-reference or null value is ignored, so this override never clears the
					// item, unlike the base setter, and ApplyItem runs only on a real change.
					if (ReferenceEquals(ApplicationItem, value))return;
					if (value == null)return;
					base.ApplicationItem = value;
					ApplyItem();
				} }

			#endregion
			#region Functions



			#region Methods

			protected override BackgroundActivity LoadActivity()
			{
				// Prefers the activity this fragment already holds, then one from the pool. With
				// an empty pool, cached is null and a fresh load follows.
				var cached = BackgroundActivity ?? (pool.Count > 0
						? pool.Dequeue()
						: null);
				if ((BackgroundActivity = cached) != null){
					// A cached activity whose view aje reports as false is reused: its view goes
					// to YIN and the activity is resumed.
					if (AndroidExtensions.aje(BackgroundActivity.View) == false) {
						((MAK<Android.Views.View>)this).YIN = BackgroundActivity.View.RemoveFromParent();
						ResumeActivity();
						return BackgroundActivity;
		}
					// An unusable cached activity is destroyed through base.DestroyActivity, which
					// bypasses this class's pooling override, so it is not queued again.
					base.DestroyActivity();
				}
				return base.LoadActivity();
			}


			internal void SetItem(object view, GPL item)
			{
				// If both the view object and the item reference are unchanged, there is nothing
				// to do.
				if (Item == view && 
				    ReferenceEquals(ApplicationItem, item))return;
				
				Item = view;
				ApplicationItem = item;
				ApplyItem();
			}

			internal System.Threading.Tasks.Task SetItemAsync(object view, GPL item)
			{
				if (Item == view && 
				    ReferenceEquals(ApplicationItem, item)) return Task.CompletedTask;
				
				Item = view;
				ApplicationItem = item;
				// Item and ApplicationItem are assigned on the calling thread; only the final
				// ApplyItem runs through Task.Run.
				return Task.Run(() => ApplyItem());
			}


			private void ApplyItem()
			{
				// Before an activity exists, the work is deferred to the OnView event. Removing
				// the handler before adding it keeps at most one subscription, however often this
				// runs.
				if (BackgroundActivity == null) 
				{
					OnView -= OnViewAvailable;
					OnView += OnViewAvailable;
					return;
				}

				// With an item, menu visibility is pushed first, then ApplicationItem is handed to
				// BLN on HostActivity through WG.Q with UWL.
				if (ApplicationItem != null){
					_ = base.ApplyMenuVisibility();
					WG.Q<UWL>((object)HostActivity, it => it.BLN(ApplicationItem));
				}
				else
					_ = YK.U(OJK.N(231233));
			}


			private void OnViewAvailable(object view, DataEventArgs<Android.Views.View> args)
			{
				// Unsubscribes first, so each deferral runs ApplyItem once.
				OnView -= OnViewAvailable;
				ApplyItem();
			}

			#endregion

			#region Events

			internal override void StopActivity()
			{
				// Until MarkOverridden is called, stop is not forwarded to the loader, so pooled
				// activities are not stopped.
				if (isOverridden == false)return;
				
				base.StopActivity();
			}


			internal override void DestroyActivity()
			{
				// Without MarkOverridden the activity goes back to the pool with the view state
				// reset instead of being destroyed, and this fragment no longer holds it.
				if (isOverridden == false) 
				{
					// A null BackgroundActivity is queued as well; LoadActivity then treats a
					// dequeued null the same as an empty pool.
					pool.Enqueue(BackgroundActivity);
					IsViewAvailable = true;
					// Set while BackgroundActivity still refers to the pooled activity, so the
					// ApplyMenuVisibility inside OKN's setter reaches that activity before the
					// reference is dropped.
					OKN = false;
					OVL = null;
					BackgroundActivity = null;
					return;
				}
				
				base.DestroyActivity();
			}



			/// <summary>
			/// Nothing resets the flag, so after this call stop and destroy follow the normal
			/// ActivityFragment path.
			/// </summary>
			public void MarkOverridden()
				=> isOverridden = true;

	#endregion


			internal static void ClearPool()=> pool.Clear();

			#endregion
		}

	[Obsolete("All Widgets are Fragments")]
	internal class ApplicationItemFragment:ActivityFragment, CU, EYL
		{
			#region Fields
			/// <summary>
			/// Held through a WeakReference, so the fragment does not keep the context alive; the
			/// write-only LoaderContext updates it through WG.T.
			/// </summary>
			private WeakReference<Android.Content.Context> contextReference;
			private GPL applicationItem;
			private System.EventHandler<DataEventArgs<bool>> menuVisibilityChanged;
			private bool isMenuVisible;

			#endregion


			#region Properties

			internal Android.Content.Context LoaderContext
				{ set { contextReference = WG.T(contextReference, value); } }

			public virtual GPL ApplicationItem {
				get { return applicationItem;}
				set {
					// A new non-null item is stored as VZ.Q(value) and the Intent is rebuilt,
					// using HostActivity as context or JM.EN.Y when no activity is loaded. The
					// reference check compares against that stored result.
					if (value != null) {
						if (!ReferenceEquals(applicationItem, value)) {
							applicationItem = VZ.Q(value);
							Intent = UIManager.CreateIntent((Android.Content.Context)HostActivity ?? JM.EN.Y, value);
						}
						return;
					}
					// Null clears both the item and the Intent, so a later load can only find its
					// Intent in Arguments.
					applicationItem = null;
					Intent = null;
				}
			}

			/// <summary>
			/// Null until an activity is loaded, and null again after it is released.
			/// </summary>
			internal Android.App.Activity HostActivity
				{ get { return ( BackgroundActivity?.Activity); } }

			#endregion
			#region Functions


			#region Constructors

			public ApplicationItemFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public ApplicationItemFragment()
			{
			}

			public ApplicationItemFragment(ActivityLoader activityLoader) : base(activityLoader)
			{
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="transition"></param>
			/// <param name="context"></param>
			/// <param name="activityLoader"></param>
			public ApplicationItemFragment(GPL transition = null, Android.Content.Context context = null, ActivityLoader activityLoader = null) : base(activityLoader) 
			{
				// No activity is loaded yet at construction, so the Intent built from transition
				// uses JM.EN.Y as its context.
				LoaderContext = context;
				ApplicationItem = transition;
			}

			#endregion

			#region Methods

			public override void SetMenuVisibility(bool menuVisible)
			{
				base.SetMenuVisibility(menuVisible);
				// Mirrored into OKN, so YF listeners and the hosted activity see the same value.
				OKN = menuVisible;
			}

			/// <summary>
			/// The new activity is passed in directly because BackgroundActivity, and with it
			/// HostActivity, is not yet set when this runs.
			/// </summary>
			protected override BackgroundActivity LoadActivity()
				=> ApplyMenuVisibility(base.LoadActivity());
					

			protected BackgroundActivity ApplyMenuVisibility(BackgroundActivity backgroundActivity = null)
			{
				var activity = backgroundActivity == null?HostActivity:backgroundActivity.Activity;
				// Only activities implementing CU receive OKN; any other activity is left
				// unchanged.
				if (activity is CU) 
					((CU)activity).OKN = OKN;

				// Returns the given activity, or the current one when called without an argument.
				return backgroundActivity ?? BackgroundActivity;
			}


			internal override void ResumeActivity()
			{
				// Visibility is pushed before the resume, so the activity resumes with the current
				// flag.
				_ = ApplyMenuVisibility();
				base.ResumeActivity();
			}

			#endregion

			#region Events

			/// <summary>
			/// Subscribers are combined into menuVisibilityChanged by hand, and OKN's setter raises
			/// them.
			/// </summary>
			public event System.EventHandler<DataEventArgs<bool>> YF {
				add {
					menuVisibilityChanged = (EventHandler<DataEventArgs<bool>>) Delegate.Combine (menuVisibilityChanged, value);
				}
				remove {
					menuVisibilityChanged = (EventHandler<DataEventArgs<bool>>) Delegate.Remove (menuVisibilityChanged, value);
				}
			}


			public virtual bool OKN {
				get { return isMenuVisible;}
				set {
					// Listeners are notified only when the value changes, but ApplyMenuVisibility
					// runs on every assignment, so setting the same value again still pushes it to
					// the activity.
					if (isMenuVisible != value) {
						isMenuVisible = value;
						WG.Q<DataEventArgs<bool>>(menuVisibilityChanged, this, () => new DataEventArgs<bool>(value));
					}
					_ = ApplyMenuVisibility();

				}
			}

			#endregion
			#endregion
		}

	#endregion
	#endregion
}

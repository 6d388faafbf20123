// Stand-in for the support library's Android.Support.V4.App.Fragment: a piece of a screen with its own lifecycle.
// Its FragmentManager moves it through the states (attach, create, view, start, resume and back down); the view that
// OnCreateView returns is put into the container view by id, and its child fragments follow its own state.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
	using View = global::Android.Views.View;

	public partial class Fragment : Java.Lang.Object
	{
		// The states a fragment goes through, in order.
		internal const int Initializing = 0;
		internal const int Created = 1;
		internal const int ActivityCreated = 2;
		internal const int Started = 3;
		internal const int Resumed = 4;

		FragmentManager childFragmentManager;

		public Fragment()
		{
		}

		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal int State { get; set; }

		internal Bundle SavedFragmentState { get; set; }

		internal bool Removing { get; set; }

		// The fragment's key among the active fragments of its manager.
		internal int Index { get; set; } = -1;

		// Removed by a transaction on the back stack: kept created, to come back when the transaction is popped.
		internal bool KeptForBackStack { get; set; }

		// Destroyed with its activity while RetainInstance was set: not created again when it comes back.
		internal bool Retained { get; set; }

		internal bool InLayout { get; set; }

		public FragmentActivity Activity { get; internal set; }

		public Context Context
		{
			get { return Activity; }
		}

		public Resources Resources
		{
			get
			{
				if (Activity == null)
					throw new InvalidOperationException("Fragment " + this + " not attached to Activity");
				return Activity.Resources;
			}
		}

		public View View { get; internal set; }

		public Bundle Arguments { get; set; }

		public FragmentManager FragmentManager { get; internal set; }

		public FragmentManager ChildFragmentManager
		{
			get
			{
				if (childFragmentManager == null)
				{
					childFragmentManager = new FragmentManager(this);
					childFragmentManager.MoveToState(State);
				}
				return childFragmentManager;
			}
		}

		internal FragmentManager ChildFragmentManagerOrNull
		{
			get { return childFragmentManager; }
		}

		public Fragment ParentFragment { get; internal set; }

		public int Id { get; internal set; }

		internal int ContainerId { get; set; }

		public string Tag { get; internal set; }

		public bool IsAdded
		{
			get { return Activity != null && !Removing; }
		}

		public bool IsDetached { get; internal set; }

		public bool IsHidden { get; internal set; }

		public bool IsRemoving
		{
			get { return Removing; }
		}

		public bool IsResumed
		{
			get { return State >= Resumed; }
		}

		public bool IsInLayout
		{
			get { return InLayout; }
		}

		public bool IsVisible
		{
			get { return IsAdded && !IsHidden && View != null && View.Parent != null && View.Visibility == ViewStates.Visible; }
		}

		public bool RetainInstance { get; set; }

		public bool HasOptionsMenu { get; private set; }

		public bool IsMenuVisible { get; private set; } = true;

		public virtual bool UserVisibleHint { get; set; } = true;

		public void SetHasOptionsMenu(bool hasMenu)
		{
			HasOptionsMenu = hasMenu;
		}

		public virtual void SetMenuVisibility(bool menuVisible)
		{
			IsMenuVisible = menuVisible;
		}

		public void SetInitialSavedState(SavedState state)
		{
			if (Activity != null)
				throw new InvalidOperationException("Fragment already active");
			SavedFragmentState = state != null ? state.State : null;
		}

		public string GetString(int resId)
		{
			return Resources.GetString(resId);
		}

		public void StartActivity(Intent intent)
		{
			if (Activity == null)
				throw new InvalidOperationException("Fragment " + this + " not attached to Activity");
			Activity.StartActivity(intent);
		}

		public void StartActivityForResult(Intent intent, int requestCode)
		{
			if (Activity == null)
				throw new InvalidOperationException("Fragment " + this + " not attached to Activity");
			Activity.StartActivityFromFragment(this, intent, requestCode);
		}

		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
		}

		// Makes a fragment from its class name (an assembly-qualified or full .NET type name, as Java.Lang.Class gives it)
		// with a public parameterless constructor, and hands it the arguments.
		public static Fragment Instantiate(Context context, string fname)
		{
			return Instantiate(context, fname, null);
		}

		public static Fragment Instantiate(Context context, string fname, Bundle args)
		{
			Type type = Type.GetType(fname, false) ?? AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(fname, false)).FirstOrDefault(t => t != null);
			if (type == null || !typeof(Fragment).IsAssignableFrom(type))
				throw new InvalidOperationException("Unable to instantiate fragment " + fname + ": make sure class name exists, is public, and has an empty constructor that is public");
			Fragment fragment;
			try
			{
				fragment = (Fragment)Activator.CreateInstance(type);
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("Unable to instantiate fragment " + fname + ": " + e.Message, e);
			}
			if (args != null)
				fragment.Arguments = args;
			return fragment;
		}

		public virtual void OnAttach(Activity activity)
		{
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return null;
		}

		public virtual void OnViewCreated(View view, Bundle savedInstanceState)
		{
		}

		public virtual void OnActivityCreated(Bundle savedInstanceState)
		{
		}

		public virtual void OnViewStateRestored(Bundle savedInstanceState)
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		public virtual void OnHiddenChanged(bool hidden)
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual void OnLowMemory()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnDestroyView()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnDetach()
		{
		}

		public override string ToString()
		{
			return GetType().Name + "{" + GetHashCode().ToString("x") + (Id != 0 ? " id=0x" + Id.ToString("x") : "") + (Tag != null ? " " + Tag : "") + "}";
		}

		// The state a fragment keeps while it is not active: what OnSaveInstanceState wrote.
		public class SavedState : Java.Lang.Object, IParcelable
		{
			internal SavedState(Bundle state)
			{
				State = state;
			}

			internal Bundle State { get; private set; }

			public int DescribeContents()
			{
				return 0;
			}

			public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
			{
				dest.WriteValue(State);
			}
		}
	}
}

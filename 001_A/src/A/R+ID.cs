/*
 * GQD is a FrameLayout that keeps an ordered list of child view groups and places each one into a
 * host container: itself by default, or a given host. N inserts a group at a position, building a
 * full-size FrameLayout when none is supplied. O removes every group from a start position onward.
 * OQD wraps a loaded BackgroundActivity. OnCreateView takes an Intent, loads the activity through
 * an ActivityLoader and detaches its view from any parent, and the lifecycle callbacks then
 * forward resume, pause, stop and destroy to the loader by the activity's Id.
 */
using System;
using System.Collections.Generic;
using Android.Util;
using Pelvedor;

namespace A
{
	internal sealed partial class GQD : global::Android.Widget.FrameLayout, CQD
	{
		/// <summary>
		/// N attaches groups here. The context constructors set it to this layout or to the given
		/// host; the handle constructor leaves it unset.
		/// </summary>
		private global::Android.Views.ViewGroup container;

		/// <summary>
		/// The context constructors start this at -1, while the handle constructor leaves it at 0.
		/// </summary>
		private int currentIndex;

		/// <summary>
		/// Holds the groups in the order N inserted them, and V reports how many there are.
		/// </summary>
		private List<global::Android.Views.ViewGroup> groups;

		internal event EventHandler<DataEventArgs<int>> X;

		internal event EventHandler<DataEventArgs<int>> D;

		public global::Android.Views.ViewGroup Container
		{
			get
			{
				return container;
			}
			set
			{
				container = value;
			}
		}

		public int CurrentIndex
		{
			get
			{
				return currentIndex;
			}
			set
			{
				currentIndex = value;
			}
		}

		public int V => groups.Count;

		public GQD(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
			groups = new List<global::Android.Views.ViewGroup>();
		}

		public GQD(global::Android.Content.Context context)
			: base(context, (IAttributeSet)null)
		{
			groups = new List<global::Android.Views.ViewGroup>();
			Container = this;
			CurrentIndex = -1;
		}

		public GQD(global::Android.Content.Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			groups = new List<global::Android.Views.ViewGroup>();
			Container = this;
			CurrentIndex = -1;
		}

		public GQD(global::Android.Content.Context context, global::Android.Views.ViewGroup host)
			: base(context, (IAttributeSet)null)
		{
			groups = new List<global::Android.Views.ViewGroup>();
			Container = host;
			CurrentIndex = -1;
		}

		public global::Android.Views.ViewGroup N(global::Android.Views.ViewGroup group = null, int index = -1)
		{
			// An index of -1 means append, so with three groups it becomes 3. Any other index goes
			// through EM.X together with the bounds 0 and groups.Count.
			index = ((index != -1) ? EM.X<int>(index, 0, groups.Count, EM.UW.X) : groups.Count);
			if (group == null)
			{
				group = new global::Android.Widget.FrameLayout(base.Context);
				// -1 is MATCH_PARENT for both width and height, so the new group fills the
				// container.
				group.LayoutParameters = new global::Android.Widget.FrameLayout.LayoutParams(-1, -1);
				group.GenerateId(false);
			}
			// The same index is used for the list position and for the child position in
			// Container.
			return EM.X<global::Android.Views.ViewGroup>((IList<global::Android.Views.ViewGroup>)groups, index, group, true).AddTo(Container, index);
		}

		public List<global::Android.Views.ViewGroup> O(int start)
		{
			List<global::Android.Views.ViewGroup> removed = new List<global::Android.Views.ViewGroup>();
			// Walks positions from start up to the end of the list and collects the result of J
			// for each position.
			EM.C<global::Android.Views.ViewGroup>((IList<global::Android.Views.ViewGroup>)groups, (int position, global::Android.Views.ViewGroup group) => removed.Add(J(position)), start, int.MaxValue);
			return removed;
		}
	}

	[Obsolete("Rewrite your Activity to a Fragment")]
	internal class OQD : EGB<global::Android.Views.View>, global::Pelvedor.Core.Navigation.IActivityLoader
	{
		/// <summary>
		/// This is the key under which OnCreateView looks for a parcelable Intent in Arguments.
		/// </summary>
		public const string PGX = "intent";

		private global::Android.Content.Intent intent;

		private global::Pelvedor.Core.Navigation.BackgroundActivity backgroundActivity;

		private global::Pelvedor.Core.Navigation.ActivityLoader activityLoader;

		public global::Android.Content.Intent Intent
		{
			get
			{
				return intent;
			}
			set
			{
				intent = value;
			}
		}

		public global::Pelvedor.Core.Navigation.BackgroundActivity BackgroundActivity
		{
			get
			{
				return backgroundActivity;
			}
			protected set
			{
				backgroundActivity = value;
			}
		}

		public global::Pelvedor.Core.Navigation.ActivityLoader ActivityLoader
		{
			get
			{
				return activityLoader;
			}
			set
			{
				activityLoader = value;
			}
		}

		public OQD(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}

		public OQD()
		{
			ActivityLoader = TED.V;
		}

		public OQD(global::Pelvedor.Core.Navigation.ActivityLoader loader)
		{
			// A null loader falls back to TED.V, the same default the parameterless constructor
			// uses.
			ActivityLoader = loader ?? TED.V;
		}

		public OQD(global::Android.Content.Intent intent, global::Pelvedor.Core.Navigation.ActivityLoader loader = null)
			: this(loader)
		{
			Intent = intent;
		}

		public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			try
			{
				// If an activity is already loaded, its existing view is detached and reused
				// rather than loaded again.
				if (BackgroundActivity != null)
				{
					return BackgroundActivity.View.RemoveFromParent();
				}
				if (this.TSX != null)
				{
					this.TSX.J();
				}
				// An Intent given to the constructor takes priority over the one in the Arguments
				// bundle.
				if (Intent == null && base.Arguments != null && base.Arguments.ContainsKey("intent"))
				{
					Intent = (global::Android.Content.Intent)(object)base.Arguments.GetParcelable("intent");
				}
				if (Intent != null)
				{
					BackgroundActivity = YID();
					// The loaded view goes into ERD, and TSX is returned as the view.
					ERD = BackgroundActivity.View.RemoveFromParent();
					return this.TSX;
				}
				return null;
			}
			catch (Exception ex)
			{
				// Any failure is logged with the message and full text, and null is returned so no
				// view is shown.
				ZB.W("Some TODO", new object[2] { ex.Message, ex.ToString() });
				return null;
			}
		}

		protected virtual global::Pelvedor.Core.Navigation.BackgroundActivity YID()
		{
			// The setter can store null, so the default loader is checked again here.
			global::Pelvedor.Core.Navigation.ActivityLoader loader = ActivityLoader ?? TED.V;
			if (loader == null)
			{
				throw new Exception("TODO or does this even happen?");
			}
			return loader.Load(Intent, null);
		}

		public override void OnAttach(global::Android.App.Activity activity)
		{
			base.OnAttach(activity);
		}

		public override void OnResume()
		{
			base.OnResume();
			// OnViewStateRestored also calls WID when it restores saved state, so resume handling
			// can run from both callbacks.
			WID();
		}

		public override void OnViewStateRestored(global::Android.OS.Bundle savedInstanceState)
		{
			base.OnViewStateRestored(savedInstanceState);
			if (savedInstanceState != null)
			{
				WID();
			}
		}

		public override void OnPause()
		{
			// The loader is paused before the base class handles OnPause.
			MID();
			base.OnPause();
		}

		public override void OnStop()
		{
			TID();
			base.OnStop();
		}

		public override void OnDestroyView()
		{
			// UID also clears BackgroundActivity, so a later OnCreateView loads a new one.
			UID();
			base.OnDestroyView();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		internal virtual void WID()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					ActivityLoader.OnResume(BackgroundActivity.Id);
					BackgroundActivity.View.NotDestroyed((global::Android.Views.View view) => view.C(true, false));
				}
				else
				{
					ZB.T("WARNING Forgotten assignment of BackgroundActivity?", new object[0]);
				}
			}
			catch (Exception ex)
			{
				// Logs the failure with the activity Id and its Activity for context.
				ex.Debug(EM.X("Name: {0}; Activity: {1}", (object)BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
			}
		}

		internal virtual void MID()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					// Also passes IsRemoving, which tells whether the fragment is being removed.
					ActivityLoader.OnPause(BackgroundActivity.Id, base.IsRemoving);
					BackgroundActivity.View.NotDestroyed((global::Android.Views.View view) => view.C(false, false));
				}
			}
			catch (Exception ex)
			{
				ex.Debug(EM.X("Name: {0}; Activity: {1}", (object)BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
			}
		}

		internal virtual void TID()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					// Stop needs no view change, only a call to the loader.
					ActivityLoader.OnStop(BackgroundActivity.Id);
				}
			}
			catch (Exception ex)
			{
				ex.Debug(EM.X("Name: {0}; Activity: {1}", (object)BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
			}
		}

		internal virtual void UID()
		{
			try
			{
				if (BackgroundActivity != null)
				{
					ActivityLoader.OnDestroy(BackgroundActivity.Id, base.IsRemoving);
				}
			}
			catch (Exception ex)
			{
				ex.Debug(EM.X("Name: {0}; Activity: {1}", (object)BackgroundActivity.Id, new object[] { BackgroundActivity.Activity }), true, false);
			}
			// Cleared after the try block, so it runs even when the loader's OnDestroy throws.
			BackgroundActivity = null;
		}
	}
}

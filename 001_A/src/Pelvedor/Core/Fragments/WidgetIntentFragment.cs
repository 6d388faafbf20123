/*
 * Adds to the intent-hosting fragment an ApplicationItem that generates its Intent, a weakly held
 * Context, and a Visible flag. The flag is mirrored onto the hosted activity when that activity
 * implements IVisibility. Menu visibility changes set Visible. A newly created or resumed activity
 * gets the current visibility before it is used.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Pelvedor.Core.Navigation;

namespace Pelvedor.Core.Fragments
{
    [Obsolete("All Widgets are Fragments")]
    internal class WidgetIntentFragment: IntentFragment, IVisibility, ISupportsApplicationItem
    {
		/// <summary>
		/// Held weakly so the fragment does not keep the Context alive.
		/// </summary>
		private WeakReference<Context> _context;
		private ApplicationItem _applicationItem;
        private bool _visible;

		internal Context Context
		{
			get { return _context.GetTarget(); }
			set { _context = _context.SetTargetOrCreate(value); }
		}
		public virtual ApplicationItem ApplicationItem 
		{
            get
            {
                return _applicationItem;
            }
            set
            {
                if (value != null)
                {
                    if (_applicationItem != value)
                    {
                        _applicationItem = value.AppendToApp();
                        // The Intent is rebuilt only when the item changes. It uses the fragment's
                        // own Context, or the current activity when none is set.
                        Intent = UIManager.CreateIntent(Context ?? Runtime.ApplicationInstance.CurrentActivity, value);
                    }
                }
                else
                {
                    // Clearing the item also clears the Intent, so OnCreateView then has nothing
                    // to load.
                    _applicationItem = null;
                    Intent = null;
                }
            }
		}
		internal Activity WidgetActivity => BackgroundActivity.NotNull(ba => ba.Activity);

        public WidgetIntentFragment() : base() {}
		public WidgetIntentFragment(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) { }
		public WidgetIntentFragment(ActivityLoader loader) : base(loader) { }
		public WidgetIntentFragment(ApplicationItem item = null, Context context = null, ActivityLoader loader = null) : base(loader)
        {
			// Context is set before ApplicationItem because the ApplicationItem setter uses
			// Context to build the Intent.
			Context = context;
			ApplicationItem = item;
        }

		public event EventHandler<DataEventArgs<bool>> OnVisibilityChanged;
		public virtual bool Visible
		{
            get => _visible;
            set
            {
				// The event fires only on a real change. The push to the activity still runs every
				// time, so a newly created activity gets the current value.
				if (_visible != value)
				{
					_visible = value;
                    OnVisibilityChanged.Dispatch(this, () => new DataEventArgs<bool>(value));
				}
                UpdateWidgetVisibility();
            }
		}

		/// <summary>
		/// Uses the given activity or the current one, and returns it so CreateActivity can apply
		/// visibility and return in one step.
		/// </summary>
		protected BackgroundActivity UpdateWidgetVisibility(BackgroundActivity ba = null)
		{
			var activity = ba == null ? WidgetActivity : ba.Activity;
			if (activity is IVisibility)
			{
				(activity as IVisibility).Visible = Visible;
			}
            return ba ?? BackgroundActivity;
		}

		public override void SetMenuVisibility(bool menuVisible)
		{
			base.SetMenuVisibility(menuVisible);
			// Whatever shows or hides this fragment's menu also shows or hides the widget.
			Visible = menuVisible;
		}

		protected override BackgroundActivity CreateActivity()
		{
			return UpdateWidgetVisibility(base.CreateActivity());
		}

		internal override void OnResumeLoader()
		{
			// Visibility is applied before the loader resumes the activity.
			UpdateWidgetVisibility();
			base.OnResumeLoader();
		}
    }
}

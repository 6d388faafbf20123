/*
 * Keeps hosted activities alive between uses through a static pool shared by every instance.
 * Unless Invalidate was called, tearing down the view puts the activity back in the pool and skips
 * stop, instead of destroying it. CreateActivity takes the fragment's own activity, then a pooled
 * one, and falls back to loading only when neither has a live view. Each new ApplicationItem is
 * pushed to the hosted activity if it implements IAMNextPrevious. If no activity exists yet, the
 * push waits until OnView fires.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Pelvedor.Core.Navigation;
using System.Threading.Tasks;

namespace Pelvedor.Core.Fragments
{
    [Obsolete("All Widgets are Fragments")]
    internal class NextPreviousFragment : WidgetIntentFragment
    {
		private static Queue<BackgroundActivity> _unusedPool = new Queue<BackgroundActivity>();
		private bool _invalid;

		internal object Item { get; set; }
		public override ApplicationItem ApplicationItem 
		{ 
			get
			{
				return base.ApplicationItem;
			}
			set
			{
                // Null values and the current item are ignored. A real change triggers Update,
                // unlike the base setter, which also accepts null.
                if (ApplicationItem != value && value != null)
				{
					base.ApplicationItem = value;
					Update();
				}
			}
		}

        public NextPreviousFragment() : base(){}
		public NextPreviousFragment(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner){}
		public NextPreviousFragment(ActivityLoader loader = null) : base(loader){}
		public NextPreviousFragment(Context context = null, ActivityLoader loader = null, ApplicationItem item = null) : base(item, context, loader){}

		protected override BackgroundActivity CreateActivity()
		{
			BackgroundActivity = BackgroundActivity ?? (_unusedPool.Count > 0 ? _unusedPool.Dequeue() : null);
			if (BackgroundActivity != null)
			{
                // A reused activity whose view is still alive is attached and resumed right away.
                if (!BackgroundActivity.View.IsDestroyed())
				{
					View = BackgroundActivity.View.RemoveFromParent();
					OnResumeLoader();
					return BackgroundActivity;
				}
                // A reused activity whose view was destroyed is disposed of through the base
                // loader. That also clears BackgroundActivity, so base.CreateActivity loads a
                // fresh one.
                base.OnDestroyLoader();
            }
            return base.CreateActivity();
		}

		internal void Update(object item, ApplicationItem applicationItem)
		{
			if (Item != item || ApplicationItem != applicationItem)
			{
				Item = item;
				ApplicationItem = applicationItem;
				Update();
			}
		}

		internal Task UpdateAsync(object item, ApplicationItem applicationItem)
		{
			if (Item != item || ApplicationItem != applicationItem)
			{
				// updated is true exactly when the ApplicationItem setter will call Update itself
				// (non-null and different), so Update is not run twice.
				bool updated = applicationItem != null && ApplicationItem != applicationItem;
				Item = item;
				ApplicationItem = applicationItem;
				if (!updated)
					Update();
				return Task.CompletedTask;
			}
			return Task.CompletedTask;
		}

		private void Update()
		{
			if (BackgroundActivity == null)
			{
				// Removing before adding keeps a single subscription however often Update runs
				// before the activity exists.
				OnView -= OnBackgroundActivity;
                OnView += OnBackgroundActivity;
			}
			else if (ApplicationItem != null)
			{
                UpdateWidgetVisibility();
				WidgetActivity.Is<IAMNextPrevious>(a => a.UpdateFromApplicationItem(ApplicationItem));
			}
			else
			{
				Log.Warning("Cannot update NextPreviousFragment: ApplicationItem not set");
			}
		}

		private void OnBackgroundActivity(object sender, DataEventArgs<global::Android.Views.View> e)
		{
			// A one-time handler: it unsubscribes and then runs the deferred update.
			OnView -= OnBackgroundActivity;
			Update();
		}

		internal override void OnStopLoader()
        {
			// Pooled activities are kept unstopped, so stop is only forwarded once the fragment
			// has been invalidated.
			if (_invalid)
			{
				base.OnStopLoader();
			}
		}

		internal override void OnDestroyLoader()
        {
			if (!_invalid)
			{
				// Unless invalidated, the activity goes back to the pool and the fragment is reset
				// to hidden rather than being destroyed, and no longer holds it.
				_unusedPool.Enqueue(BackgroundActivity);
				IsViewAvailable = true;
				Visible = false;
				_view = null;
				BackgroundActivity = null;
			}
			else
			{
				base.OnDestroyLoader();
			}
		}

		/// <summary>
		/// After this call, stop and destroy-view go through the base fragment, so the activity is
		/// destroyed instead of being pooled.
		/// </summary>
		public void Invalidate()
		{
			_invalid = true;
		}

		internal static void Clear()
		{
			_unusedPool.Clear();
		}
	}
}

/*
 * A fragment that hosts a BackgroundActivity and recycles it instead of destroying it. While
 * canDestroy is false, destroying the view puts the activity into a static queue shared by all
 * instances. WED takes from that queue before falling back to the base loader. KVD() sets
 * canDestroy so that stop and destroy reach the base. A new application item is applied to the
 * activity at once, or deferred to the OnView event when no activity exists yet.
 */
using System;
using Pelvedor;
using Pelvedor.Core.Navigation;
using Android.Views;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using System.Threading.Tasks;
using Pelvedor.Controls.Xamarin;
using Pelvedor.Droid.Extensions;
using Pelvedor.Core;
using Pelvedor.DW.Core;

namespace A
{
	[Obsolete("All Widgets are Fragments")]
	sealed class YIC : JIC
	{
		/// <summary>
		/// Static, so every instance shares it. RVD empties it.
		/// </summary>
		static Queue<BackgroundActivity> recycledActivities = new Queue<BackgroundActivity>();
		bool canDestroy;
		object item;

		public YIC(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public YIC() { }

		public YIC(ActivityLoader activityLoader = default) : base(activityLoader) { }

		public YIC(Context context = null, ActivityLoader activityLoader = null, NID applicationItem = null) : base(applicationItem, context, activityLoader) { }

		internal object Item { get => item; set => item = value; }

		public override NID ApplicationItem
		{
			get => base.ApplicationItem;
			set
			{
				// Null and unchanged values are ignored, so the item cannot be cleared this way.
				if (ApplicationItem != value)
				{
					if (value != null)
					{
						base.ApplicationItem = value;
						ApplyApplicationItem();
					}
				}
			}
		}

		protected override BackgroundActivity WED()
		{
			// Is there already an existing BackgroundActivity
			BackgroundActivity = BackgroundActivity ?? (recycledActivities.Count > 0 ? recycledActivities.Dequeue() : null);

			if (BackgroundActivity != null)
			{
				// When abd returns false, the view is moved into this fragment and resumed.
				// Otherwise DQD runs before the base loads a new activity.
				if (!AndroidExtensions.abd(BackgroundActivity.View))
				{
					// In that case we migth need to move the previous view, to THIS fragment.
					((SA<View>)this).KVD = BackgroundActivity.View.RemoveFromParent<View>();
					UED();
					return BackgroundActivity;
				}
				DQD();
			}

			return base.WED();
		}

		internal void YS(object item, NID applicationItem)
		{
			if (Item != item || ApplicationItem != applicationItem)
			{
				Item = item;
				ApplicationItem = applicationItem;
				ApplyApplicationItem();
			}
		}

		internal Task KVD(object item, NID applicationItem)
		{
			if (Item != item || ApplicationItem != applicationItem)
			{
				// When a new non-null item differs, the setter already applies it, so applied
				// skips a second ApplyApplicationItem.
				bool applied = applicationItem != null && ApplicationItem != applicationItem;
				Item = item;
				ApplicationItem = applicationItem;
				if (!applied)
					ApplyApplicationItem();
				// Returns a completed task when something changed, and null when nothing did.
				return Task.CompletedTask;
			}
			return null;
		}

		void ApplyApplicationItem()
		{
			// Because Fragment must be created before touching it (anyway we need the BackgroundActivity)
			// we wont be in any AvailableChanged even BEFORE the Fragment is present.
			if (BackgroundActivity == null)
			{
				// Removing before adding keeps at most one subscription, even after repeated
				// calls.
				OnView -= OnViewAvailable;
				OnView += OnViewAvailable;
				return;
			}

			// AMA must be set before.
			if (ApplicationItem != null)
			{
				base.KVD((BackgroundActivity)null);

				OBC.I<SCC>(base.KVD, activity => activity.ZFD(ApplicationItem));
				return;
			}
			// Reached only when no application item is set; it just logs.
			QKD.U(RMB.C(132683));
		}
		void OnViewAvailable(object sender, DataEventArgs<View> e)
		{
			// Unsubscribes first, so the handler runs once per subscription.
			OnView -= OnViewAvailable;
			ApplyApplicationItem();
		}

		public void KVD()
		{
			// From now on, stop and destroy-view run the base behaviour instead of recycling.
			canDestroy = true;
		}


		internal override void CQD()
		{
			if (canDestroy)
				base.CQD();
		}

		internal override void DQD()
		{
			if (!canDestroy)
			{
				// The activity is queued for reuse and these flags are reset. BackgroundActivity
				// itself stays set on this fragment.
				recycledActivities.Enqueue(BackgroundActivity);
				IsViewAvailable = true;
				BQD = false;
				BB = null;
			}
			else
			{
				base.DQD();
			}
		}

		internal static void RVD()
		{
			// Empties the queue without destroying the queued activities.
			recycledActivities.Clear();
		}
	}
}

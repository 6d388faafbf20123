/*
 * Adapts Android ViewPager page-change callbacks to a .NET delegate. Only page selection is
 * forwarded: the new position goes to the delegate given to the constructor plus any handlers
 * added through the event. Scroll callbacks are ignored, and the constructor's context is held in
 * a GenericWeakReference wrapper exposed as ContextTarget.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;

namespace Pelvedor.Droid
{
	internal sealed class OnPageChangeListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
	{
		
		internal delegate void OnPageSelectedAction(int position);
		private OnPageSelectedAction onPageSelectedAction;
		private GenericWeakReference<Context> WeakReferencePelvedor_Droid_OnPageChangeListener;

		public OnPageChangeListener(Context context, OnPageSelectedAction onPageSelectedAction)
		{
			this.ContextTarget = context;
			this.onPageSelectedAction = onPageSelectedAction;
		}

		public event OnPageSelectedAction OnPageSelectedActionEvent
		{
			add
			{
				// Lock-free update: build the combined delegate, then swap it in with
				// CompareExchange only if the field still holds the value read; if another thread
				// changed it meanwhile, retry with the fresh value.
				OnPageSelectedAction actionHandler = onPageSelectedAction;
				OnPageSelectedAction actionHandler2;
				do
				{
					actionHandler2 = actionHandler;
					OnPageSelectedAction value2 = (OnPageSelectedAction)Delegate.Combine(actionHandler2, value);
					actionHandler = System.Threading.Interlocked.CompareExchange(ref onPageSelectedAction, value2, actionHandler2);
				}
				while (actionHandler != actionHandler2);
			}
			remove
			{
				// Same retry loop as add, removing the handler instead.
				OnPageSelectedAction actionHandler = onPageSelectedAction;
				OnPageSelectedAction actionHandler2;
				do
				{
					actionHandler2 = actionHandler;
					OnPageSelectedAction value2 = (OnPageSelectedAction)Delegate.Remove(actionHandler2, value);
					actionHandler = System.Threading.Interlocked.CompareExchange(ref onPageSelectedAction, value2, actionHandler2);
				}
				while (actionHandler != actionHandler2);
			}
		}

		internal Context ContextTarget
		{
			get
			{
				if (this.WeakReferencePelvedor_Droid_OnPageChangeListener != null)
				{
					return this.WeakReferencePelvedor_Droid_OnPageChangeListener.TypedTarget;
				}
				return null;
			}
			set
			{
				// The first assignment, which the constructor makes, creates the wrapper; later
				// sets retarget it.
				if (this.WeakReferencePelvedor_Droid_OnPageChangeListener == null)
				{
					this.WeakReferencePelvedor_Droid_OnPageChangeListener = new GenericWeakReference<Context>(value);
					return;
				}
				this.WeakReferencePelvedor_Droid_OnPageChangeListener.TypedTarget = value;
			}
		}

		public void OnPageScrollStateChanged(int p0)
		{
		}
		public void OnPageScrolled(int p0, float p1, int p2)
		{
		}
		public void OnPageSelected(int position)
		{
			// The constructor's delegate and event handlers share this field, so all of them run.
			onPageSelectedAction(position);
		}
    }
}

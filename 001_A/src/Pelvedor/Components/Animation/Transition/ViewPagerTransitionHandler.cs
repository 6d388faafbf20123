/*
 * Connects a ViewPager's scroll events to a TransitionManager. A manager is created only for
 * effects other than Default and None, and only when the adapter implements IItemAdapter; each
 * OnItem report is forwarded to SetObjectForPosition. Otherwise TransitionManager stays null and
 * scroll events are dropped. The scroll duration is applied in every case.
 */
using System;
using Android.Support.V4.View;
using Pelvedor.Components.Animation.Transition.Transitions;
using Pelvedor.Components.Interfaces;

namespace Pelvedor.Components.Animation.Transition
{
	class ViewPagerTransitionHandler
	{
		private WeakReference<ViewPager> _viewPagerRef;

		public ViewPagerTransitionHandler(ViewPager viewPager, TransitionEffect effect = TransitionEffect.Default, int duration = 1000)
		{
			ViewPager = viewPager;
			if(!effect.In(TransitionEffect.Default,TransitionEffect.None))
			{
				if(viewPager.Adapter is IItemAdapter)
				{
					TransitionManager = new TransitionManager (ViewPager, effect, viewPager.CurrentItem);
					(viewPager.Adapter as IItemAdapter).OnItem += (obj, args) => {
						TransitionManager.SetObjectForPosition(args.Value, args.Key);
					};
				}
				else
				{
					Log.Debug("ViewPager Adapter does not implement IItemAdapter. Transitions disabled");
				}
			}
			// The duration is applied even when transitions are disabled.
			ViewPager.SetScrollDuration(duration);
		}

		public TransitionManager TransitionManager { get; private set; }
		
		/// <summary>
		/// The setter unwires the previous pager before replacing the reference and wires the new
		/// one, so the handler never stays subscribed to an old pager. Only a weak reference is
		/// held, so the handler does not keep the pager alive.
		/// </summary>
		public ViewPager ViewPager 
		{ 
			get 
			{
				return _viewPagerRef.GetTarget<ViewPager> ();	
			}
			set
			{
				UnWireViewPager ();
				_viewPagerRef = _viewPagerRef.SetTargetOrCreate(value);
				WireViewPager ();
			}
		}

		private void WireViewPager()
		{
			ViewPager.NotDestroyed (vp => vp.PageScrolled += ViewPager_PageScrolled);
		}
		
		private void UnWireViewPager()
		{
			ViewPager.NotDestroyed (vp => vp.PageScrolled -= ViewPager_PageScrolled);
		}

		void ViewPager_PageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
		{
            // A null manager means the constructor skipped transitions, and scrolling then has no
            // effect here.
            if(TransitionManager != null)
			     TransitionManager.OnPageScrolled (e.Position, e.PositionOffset, e.PositionOffsetPixels);
		}
	}
}

using System;
using System.Collections.Generic;
using Android.Support.V4.View;
using Android.Views;
using Pelvedor.Components.Animation.Transition.Transitions;

namespace Pelvedor.Components.Animation.Transition
{
	/// <summary>
	/// Drives one transition effect for a ViewPager: remembers which adapter object shows at which
	/// position, and on every scroll frame hands the two visible pages, the swipe direction and the
	/// offset to the effect's ITransition.
	/// </summary>
	class TransitionManager
	{
		/// <summary>
		/// Offsets this close to 0 or 1 count as a page at rest.
		/// </summary>
		const float Epsilon = 0.0001f;

		readonly WeakReference<ViewPager> _viewPagerRef;
		readonly Dictionary<int, Java.Lang.Object> _objects = new Dictionary<int, Java.Lang.Object>();
		readonly ITransition _transition;
		readonly TransitionInfo _info = new TransitionInfo();
		int _oldPage;

		public TransitionManager(ViewPager viewPager, TransitionEffect effect, int currentItem)
		{
			_viewPagerRef = new WeakReference<ViewPager>(viewPager);
			_oldPage = currentItem;
			Effect = effect;
			_transition = CreateTransition(effect);
		}

		public TransitionEffect Effect { get; private set; }

		static ITransition CreateTransition(TransitionEffect effect)
		{
			switch (effect)
			{
			case TransitionEffect.Fade: return new FadeTransition();
			case TransitionEffect.Outline: return new Transitions.OutlineTransition();
			case TransitionEffect.Tablet: return new TabletTransition();
			case TransitionEffect.CubeIn: return new CubeTransition(CubeTransitionType.In);
			case TransitionEffect.CubeOut: return new CubeTransition(CubeTransitionType.Out);
			case TransitionEffect.FlipVertical: return new Transitions.FlipVerticalTransition();
			case TransitionEffect.FlipHorizontal: return new Transitions.FlipHorizontalTransition();
			case TransitionEffect.Scroll: return new ScrollTransition();
			case TransitionEffect.ZoomIn: return new Transitions.ZoomTransition(ZoomTransitionType.In);
			case TransitionEffect.ZoomOut: return new Transitions.ZoomTransition(ZoomTransitionType.Out);
			case TransitionEffect.RotateUp: return new Transitions.RotateTransition(RotateTransitionType.Up);
			case TransitionEffect.RotateDown: return new Transitions.RotateTransition(RotateTransitionType.Down);
			default:
				// Stack, Accordion and PaperFold have no ITransition: the pager scrolls plainly.
				return null;
			}
		}

		public void SetObjectForPosition(Java.Lang.Object obj, int position)
		{
			_objects[position] = obj;
		}

		/// <summary>
		/// The page view shown for the adapter object at the position: the object itself when it is
		/// a view, else the pager's child that the adapter says belongs to it.
		/// </summary>
		ViewGroup FindViewForPosition(ViewPager pager, int position)
		{
			Java.Lang.Object obj;
			if (!_objects.TryGetValue(position, out obj) || obj == null)
				return null;
			if (obj is ViewGroup)
				return (ViewGroup)obj;
			if (pager.Adapter == null)
				return null;
			for (int i = 0; i < pager.ChildCount; i++)
			{
				var child = pager.GetChildAt(i);
				if (pager.Adapter.IsViewFromObject(child, obj))
					return child as ViewGroup;
			}
			return null;
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			ViewPager pager;
			if (_transition == null || !_viewPagerRef.TryGetTarget(out pager) || pager == null)
				return;

			// Starting a swipe from rest: the left page is the current one when going forward.
			if (_info.Direction == TransitionDirection.IDLE && positionOffset > 0)
			{
				_oldPage = pager.CurrentItem;
				_info.Direction = position == _oldPage ? TransitionDirection.FORWARD : TransitionDirection.BACKWARD;
			}
			bool goingForward = position == _oldPage;
			if (_info.Direction == TransitionDirection.FORWARD && !goingForward)
				_info.Direction = TransitionDirection.BACKWARD;
			else if (_info.Direction == TransitionDirection.BACKWARD && goingForward)
				_info.Direction = TransitionDirection.FORWARD;

			float offset = Math.Abs(positionOffset) < Epsilon ? 0 : positionOffset;

			_info.Container = pager;
			_info.Left = FindViewForPosition(pager, position);
			_info.Right = FindViewForPosition(pager, position + 1);
			_info.PositionOffset = offset;
			_info.PositionOffsetPixels = positionOffsetPixels;

			if (offset == 0)
			{
				// At rest: layers off, and the effect sees the idle state once (outlines start).
				TransitionUtils.DisableHardwareLayer(pager);
				_info.Direction = TransitionDirection.IDLE;
			}
			_transition.Animate(_info);
		}
	}
}

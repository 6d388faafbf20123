/*
 * Describes a navigator that animates showing, hiding and moving between items of type TItem,
 * using a supplied function to find each item's view and raising events around selection, opening,
 * closing and each animation.
 */
using Pelvedor;
using Android.Views;
using System;

namespace A
{
	interface IAnimatedNavigator<TItem>
	{
		event EventHandler<DataEventArgs<TItem>> ItemSelected;
		event EventHandler<DataEventArgs<TItem>> ItemOpened;
		event EventHandler<DataEventArgs<TItem>> ItemClosed;
		event EventHandler<DataEventArgs<TItem>> AnimationStarted;
		event EventHandler<DataEventArgs<TItem>> AnimationEnded;

		Func<TItem, View> AnimationViewDelegate { get; set; }
		string AnimationId { get; }

		void Show(TItem item = default, string animationId = null);
		void Hide(TItem item = default, string animationId = null);

		void Navigate(string animationId, TItem from = default, TItem to = default);
		void Navigate(TItem from = default, TItem to = default);
	}
}

/*
 * Wraps a list in a pull-to-refresh layout and links its refresh callback to a caller's action.
 * The constructor keeps the parent view weakly. It wraps the given action so that a pull first
 * sets IsOn and then runs it through Begin. It then builds the layout and applies any style.
 * IsEnabled and IsOn store their value at once and push it to Layout through UiThread.Run.
 * UnInstallPullToRefresh restores the view, disposes the listener and drops its references.
 */
using System;
using Android.Widget;
using Android.Support.V4.Widget;
using AS.Pelvedor.Behavior;

namespace Pelvedor.Behavior
{
	internal sealed partial class PullToRefreshManager
	{
		WeakReference<global::Android.Views.View> _parentWeakReference;
		SwipeRefreshLayoutListener _swipeRefreshListener;
		bool _isOn;
		bool _enable;
		Style _style;

		internal PullToRefreshManager(global::Android.Views.View parentView, AbsListView absListView, System.Action action = null, Style style = null)
		{
			_parentWeakReference = new WeakReference<global::Android.Views.View>(parentView);
			_style = style;
			Action _actionPullToRefresh = null;
			if (_actionPullToRefresh == null)
			{
				_actionPullToRefresh = () =>
				{
					IsOn = true;
					action.Begin();
				};
			}

			ActionPullToRefresh = _actionPullToRefresh;

			InstallPullToRefresh(absListView);
		}

		internal SwipeRefreshLayoutMine Layout { get; private set; }


		internal bool IsEnabled
		{
			get
			{
				return _enable;
			}
			set
			{
				_enable = value;
				UiThread.Run(() =>
				{
					Layout.NotDestroyed(l => l.Enabled = value);
				});
			}
		}

		internal bool IsOn
		{
			get
			{
				return _isOn;
			}
			set
			{
				_isOn = value;
				UiThread.Run(() =>
				{
					Layout.NotDestroyed(l =>
					{
						l.Refreshing = value;
						// While refreshing, the layout is disabled so no second pull can start.
						// When IsOn turns false, it returns to the IsEnabled value, e.g. IsEnabled
						// true and IsOn false gives Enabled true.
						l.Enabled = value ? false : IsEnabled;
					});
				});
			}
		}

		internal Action ActionPullToRefresh
		{
			get { return _swipeRefreshListener.NotDisposed(s => s.Action); }
			set
			{
				// The listener is created and registered on Layout only on the first set; later
				// sets just replace its Action.
				if (_swipeRefreshListener == null)
				{
					_swipeRefreshListener = new SwipeRefreshLayoutListener();
					Layout.NotDestroyed(t => t.SetOnRefreshListener(_swipeRefreshListener));
				}

				_swipeRefreshListener.Action = value;
			}
		}

		void InstallPullToRefresh(global::Android.Widget.AbsListView absListView)
		{
			CreateLayout(absListView);
			if (_style != null)
				ApplyStyle (_style);
		}

		internal void ApplyStyle(Style style)
		{
			// Stored even when Layout is null, so InstallPullToRefresh can apply it after the
			// layout is created.
			_style = style;
			if (Layout == null)
				return;
			
			var color=style.GetColorBackgroundPrimaryFirst ();
			// Only the first primary background color is used; a transparent value keeps the
			// layout's existing color scheme.
			if (color != global::Android.Graphics.Color.Transparent) 
				Layout.SetColorSchemeColors (new int[] { (int)color });
		}

		public void UnInstallPullToRefresh()
		{
			try{
				RestorePullToRefresh();
			}catch(Exception ex){
				Logger.Warning ("UnInstallPullToRefresh", ex);
			}	
			_swipeRefreshListener.NotDisposed (l => l.Dispose());
			_swipeRefreshListener = null;
			_parentWeakReference = null;
			ActionPullToRefresh = null;
		}

		/// <summary>
		/// Java-side listener that forwards the layout's refresh callback to a managed Action.
		/// </summary>
		sealed class SwipeRefreshLayoutListener : Java.Lang.Object, SwipeRefreshLayout.IOnRefreshListener
		{
			internal Action Action;

			public void OnRefresh()
			{
				Action.Begin();
			}
		}
	}
}

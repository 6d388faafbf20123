/*
 * Binds a swipe-to-refresh layout (QGC) to a list view and keeps the layout's Enabled and
 * Refreshing state in step with two flags. The constructor installs a refresh action that marks
 * the binder as refreshing before calling the caller's callback, then attaches to the list and
 * applies any style. Each setter stores its flag first and then pushes it to the layout through
 * YM.WC and AndroidExtensions.NotDestroyed. X() releases the listener and view.
 */
namespace A
{
	using System;
	using Android.Support.V4.Widget;
	using Pelvedor;
	using Android.Views;
	using Android.Widget;
	using Android.Graphics;

	internal sealed partial class VGC
	{
		//we don't want this listener to hold a strong reference to the view so that the view can be GC'd
		WeakReference<View> view;

		/// <summary>
		/// A RefreshListener is created on the first RefreshAction assignment and reused; later
		/// assignments only replace its Callback.
		/// </summary>
		RefreshListener listener;
		bool isEnabled;
		bool isRefreshing;
		Style style;

		internal VGC(View view, AbsListView listView, Action onRefresh = null, Style style = null)
		{
			this.view = new WeakReference<View>(view);
			this.style = style;

			// IsRefreshing is set before onRefresh runs, so the layout is already disabled when
			// the callback starts.
			this.RefreshAction = delegate
			{
				this.IsRefreshing = true;
				OBC.I(onRefresh);
			};

			this.Attach(listView);
		}

		internal QGC Layout { get; private set; }

		internal bool IsEnabled
		{ 
			get { return this.isEnabled; }
			set
			{ 
				bool enabled = value;
				this.isEnabled = enabled;

				YM.WC(delegate
				{
					AndroidExtensions.NotDestroyed<QGC, bool>(this.Layout, layout => layout.Enabled = enabled);
				});
			}
		}

		internal bool IsRefreshing
		{
			get { return this.isRefreshing; }

			set
			{
				bool refreshing = value;
				this.isRefreshing = refreshing;

				YM.WC(delegate
				{
					AndroidExtensions.NotDestroyed<QGC>(this.Layout, layout =>
					{
						// While refreshing, Enabled is forced false; afterwards it returns to
						// IsEnabled. For example, with IsEnabled true, setting IsRefreshing to
						// true and then false gives Enabled false and then true.
						layout.Refreshing = refreshing;

						//when refreshing, don't let the owner get into a mess by
						//letting them press again on the refresh button
						layout.Enabled = !refreshing ? this.IsEnabled : false;
					});
				});
			}
		}

		internal Action RefreshAction
		{
			get
			{
				var current = this.listener;
				return AndroidExtensions.NotDisposed<RefreshListener, Action>(current, l => l.Callback);
			}
			set
			{
				// The listener is registered with the layout only when it is first created.
				if (this.listener == null)
				{
					this.listener = new RefreshListener();
					var layout = this.Layout;
					AndroidExtensions.NotDestroyed<QGC>(layout, l =>
					{
						l.SetOnRefreshListener(this.listener);
					});
				}
				this.listener.Callback = value;
			}
		}

		void Attach(AbsListView listView)
		{
			X(listView);
			if (this.style != null)
				this.ApplyStyle(this.style);
		}

		internal void ApplyStyle(Style style)
		{
			this.style = style;
			// The style is kept in the field even when there is no layout yet.
			if (this.Layout == null)
			{
				return;
			}
			Color color = GFC.D(style);
			// When GFC.D returns Transparent, the layout's color scheme is left unchanged.
			if (color != Color.Transparent)
				this.Layout.SetColorSchemeColors(new int[] { (int)color });
		}

		public void X()
		{
			try { this.N(); }
			catch (Exception ex) { QKD.U("DestroyEventBinderSwipeRefreshProxy[{0}]", new object[] { ex }); }
			// The listener is disposed before the fields are cleared.
			AndroidExtensions.NotDisposed<RefreshListener>(this.listener, l => l.Dispose());
			this.listener = null;
			this.view = null;
			this.RefreshAction = null;
		}

		sealed class RefreshListener : Java.Lang.Object, SwipeRefreshLayout.IOnRefreshListener
		{
			internal Action Callback;

			/// <summary>
			/// Forwards the pull-to-refresh gesture to whichever Callback is set at that moment,
			/// through OBC.I.
			/// </summary>
			public void OnRefresh()
			{
				OBC.I(this.Callback);
			}
		}
	}
}

/*
 * Wraps a list's host view in a PullToRefreshLayout so that pulling down starts a refresh, and
 * keeps the layout's refreshing and enabled flags in step with this handler's state. The
 * constructor first installs the refresh callback, which creates the shared SwipeRefreshListener.
 * Only then does it insert the layout, so that listener can be attached to the new layout. Enabled
 * and Loading store their values locally and push them to the layout through UIManager.Execute. A
 * refresh sets Loading before it dispatches the caller's action. Destroy unwraps the view,
 * disposes the listener and drops the references.
 */
using System;
using Android.Views;
using Android.Support.V4.Widget;
using Android.Widget;
using Android.OS;
using Java.Lang;
using Android.Support.V4.View;

namespace Pelvedor.Helpers.ListView
{
	class PullToRefreshHandler
	{
		#region Public methods 
        
        /// <summary>
        /// The listener is created on the first set and attached to the layout if one exists. Later
        /// sets only replace its Refresh action, so the same listener object stays registered.
        /// </summary>
        internal System.Action OnPullToRefresh
        {
            get
            {
                return _listener.NotDisposed(l => l.Refresh);
            }
            set
            {
                if (_listener == null)
                {
                    _listener = new SwipeRefreshListener();
                    Layout.NotDestroyed(l => l.SetOnRefreshListener(_listener));
                } 
                _listener.Refresh = value;
            }
        }

        internal PullToRefreshLayout Layout { get; private set; }

        internal bool Enabled 
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                UIManager.Execute(() => Layout.NotDestroyed(l => l.Enabled = value));
            }
        }

        internal bool Loading
        {
            get
            {
                return _loading;
            }
            set
            {
                _loading = value;
                UIManager.Execute(() => {  
                    Layout.NotDestroyed(l => 
                    {  
                        l.Refreshing = value;
                        // The pull gesture is turned off while loading, and when loading ends the
                        // layout goes back to the handler's Enabled value. Example: with Enabled
                        // true, Loading true gives the layout Enabled false; Loading false then
                        // gives true.
                        l.Enabled = !value && Enabled;
                    }); 
                });
            }
        }

        internal PullToRefreshHandler(View view, AbsListView list, System.Action onPullToRefresh = null, Style style = null)
        {
            _view = new WeakReference<View>(view);
            _style = style;
            // Loading is set before the caller's action runs, so the spinner shows and further
            // pulls are blocked while the action works.
            OnPullToRefresh = () => {
                Loading = true;
                onPullToRefresh.Dispatch();
            };
            InitPullToRefresh(list);
        }

        #endregion

        #region Private and protected methods

        private void InitPullToRefresh(AbsListView list)
        {
            InsertLayout(list);
            if (_style != null)
                SetStyle(_style);
        }

        private void InsertLayout(AbsListView list)
        {
            if (list.IsDestroyed())
                return;
            
            var view = _view.GetTarget<View>();
            // A view that is already inside a SwipeRefreshLayout is not wrapped a second time.
            if (view.GetParent() is SwipeRefreshLayout )
                return;

            if (!view.IsDestroyed() && Layout == null)
            {
                Layout = new PullToRefreshLayout(view.Context, list);
                Layout.SetOnRefreshListener(_listener);
                // A new layout starts with the handler's current flags. Because _enabled defaults
                // to false, pulling stays off until Enabled is set.
                Layout.Enabled = Enabled;
                Layout.Refreshing = Loading;

                if (view.LayoutParameters != null)
                    Layout.LayoutParameters = view.LayoutParameters;

                // The layout takes the view's slot in its parent at the same index and inherits
                // its layout parameters, and then the view becomes the layout's child.
                ViewGroup parent = view.GetParent();
                if (parent != null)
                {
                    int index = parent.IndexOfChild(view);
                    parent.RemoveView(view);
                    parent.AddView(Layout, index);
                }
                Layout.AddView(view);
            }
        }

        private void RemoveLayout()
        {
            if (_view == null)
                return;

            var view = _view.GetTarget<View>();

            // Reverses InsertLayout: the layout leaves its parent, the view is moved back there,
            // and the layout is destroyed. Layout is cleared even when either side is already
            // destroyed.
            if (!Layout.IsDestroyed() && !view.IsDestroyed())
            {
                ViewGroup parent = Layout.GetParent();

                if (!parent.IsDestroyed())
                {
                    int index = parent.IndexOfChild(Layout);
                    parent.RemoveView(Layout);
                    parent.AddView(view.RemoveFromParent<View>());
                }
                Layout.RemoveFromParent<PullToRefreshLayout>();
                Layout.Destroy();
            }
            Layout = null;
        }

        internal void SetStyle(Style style)
        {
            _style = style;
            // Without a layout the style is only stored. InitPullToRefresh applies it once the
            // layout exists.
            if (Layout == null)
                return;
            
            var color = ColorUtil.GetPrimaryColor(style);
            // A transparent primary color leaves the layout's existing color scheme in place.
            if(color != global::Android.Graphics.Color.Transparent)
                Layout.SetColorSchemeColors(new int[] { (int)color });
        }

        public void Destroy()
        {
            try
            {
                // Failures while unwrapping are logged, so the listener and the references below
                // are still released.
                RemoveLayout();
            }
            catch(System.Exception ex)
            {
                System.Log.Warning("Error destroying PullToRefreshHandler layout: {0}", ex);
            }

            _listener.NotDisposed(l => l.Dispose());
            _listener = null;  
            _view = null;
            OnPullToRefresh = null;
        }

		#endregion

        #region Protected fields

		/// <summary>
		/// Held weakly so that this handler does not keep the view from being collected.
		/// </summary>
		private WeakReference<View> _view;
		private SwipeRefreshListener _listener;
		private bool _enabled;
		private bool _loading;
		private Style _style;

		#endregion

        #region SwipeRefreshListener

		private class SwipeRefreshListener : Java.Lang.Object, SwipeRefreshLayout.IOnRefreshListener
		{
            internal System.Action Refresh;

			/// <summary>
			/// Called by SwipeRefreshLayout when the user completes a pull. It forwards to whatever
			/// action OnPullToRefresh last set.
			/// </summary>
			public void OnRefresh()
			{
				Refresh.Dispatch();
			}
		}

		#endregion
	}
}

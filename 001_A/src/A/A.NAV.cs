using Android.Graphics;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using System;
using static Android.Support.V4.Widget.SwipeRefreshLayout;
namespace A
{
	/// <summary>
	/// Model com as propriedades para acompanhar os dados e eventos do componentes QAV - SwipeRefreshLayout
	/// </summary>
	internal sealed partial class NAV
	{
		WeakReference<View> owner;
		RefreshListener refreshListener;
		bool enabled;
		bool refreshing;
		Pelvedor.Style style;
		/// <summary>
		/// Armazena o componente QAV na memoria
		/// </summary>
		QAV layout;
		internal NAV(
			View owner,
			AbsListView listView,
			Action onRefresh = null,
			Pelvedor.Style style = null)
		{
			this.owner = new WeakReference<View>(owner);

			this.style = style;

			// A refresh marks the control as refreshing before onRefresh runs, so the spinner
			// shows and the layout is disabled while work is in progress.
			this.RefreshAction = () =>
			{
				this.IsRefreshing = true;

				YL.I(onRefresh);
			};

			this.Initialize(listView);
		}
		/// <summary>
		/// Propriedade Layout do componente QAV - SwipeRefreshLayout armazenado na memoria no momento da identificacao
		/// </summary>
		internal QAV Layout
		{
			private set
			{
				layout = value;
			}

			get
			{
				return layout;
			}
		}
		/// <summary>
		/// The flag is stored at once; the layout itself is updated through QW.TI, and only while
		/// it is not destroyed.
		/// </summary>
		internal bool IsEnabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;

				QW.TI(() => Pelvedor.AndroidExtensions.NotDestroyed(Layout, current =>
				{
					return current.Enabled = value;
				}));
			}
		}
		internal bool IsRefreshing
		{
			get
			{
				return refreshing;
			}
			set
			{
				refreshing = value;

				QW.TI(() => Pelvedor.AndroidExtensions.NotDestroyed(Layout, current =>
				{
					current.Refreshing = value;

					// The layout stays disabled while refreshing and is re-enabled only when
					// refreshing ends and IsEnabled is true.
					current.Enabled = !value && this.IsEnabled;
				}));
			}
		}

		internal Action RefreshAction
		{
			get
			{
				return Pelvedor.AndroidExtensions.NotDisposed(refreshListener, listener => listener.Callback);
			}
			// The first assignment creates the listener and attaches it to Layout if Layout
			// already exists; later assignments only replace the callback on that same listener.
			set
			{
				if (refreshListener == null)
				{
					refreshListener = new RefreshListener();
					Pelvedor.AndroidExtensions.NotDestroyed(Layout, AttachListener);
				}

				refreshListener.Callback = value;
			}
		}
		/// <summary>
		/// Inicializador das proprieades do componente QAV - SwipeRefreshLayout
		/// </summary>
		/// <param name="listView">Widget pai com os elementos de Scroll</param>
		private void Initialize(AbsListView listView)
		{
			this.Q(listView);

			if (this.style != null)
			{
				this.ApplyStyle(this.style);
			}
		}
		/// <summary>
		/// The style is kept even when there is no layout yet. A transparent colour leaves the
		/// default spinner colours unchanged.
		/// </summary>
		internal void ApplyStyle(Pelvedor.Style style)
		{
			this.style = style;

			if (Layout == null)
			{
				return;
			}

			var color = LL.I(style);

			if (color != Color.Transparent)
			{
				Layout.SetColorSchemeColors((int)color);
			}
		}
		/// <summary>
		/// Libera o os elemenentos marco da classe da memoria
		/// </summary>
		public void Release()
		{
			try
			{
				this.W();
			}
			catch (Exception exception)
			{
				WB.X("EXCEPTION : {0}", exception);
			}

			Pelvedor.AndroidExtensions.NotDisposed(this.refreshListener, listener => listener.Dispose());

			this.refreshListener = null;

			this.owner = null;

			// This runs after refreshListener is set to null, so the setter creates a new listener
			// with no callback.
			this.RefreshAction = null;
		}

		private void AttachListener(QAV current)
		{
			current.SetOnRefreshListener(this.refreshListener);
		}

		private sealed class RefreshListener : Java.Lang.Object, IOnRefreshListener
		{
			internal Action Callback;
			public void OnRefresh()
			{
				YL.I(this.Callback);
			}
		}
	}
}

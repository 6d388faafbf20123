/*
 * Shows one CMS item as a page with a title, an optional image and its HTML body in a web view.
 * OnCreateView inflates the layout and fills each view from the item and style given to the
 * constructor. The views are held through weak references, which OnDestroyView clears after
 * releasing the root.
 */
using Android.OS;
using Android.Views;

using Pelvedor.DataModel;
using System;

using static Pelvedor.AndroidExtensions;

namespace Pelvedor
{
    internal sealed class HtmlController : CMSCommonView
    {
        private GenericWeakReference<global::Android.Widget.TextView> m_Title = null;
        private GenericWeakReference<DWImageView> m_ImageView = null;
        private GenericWeakReference<DWWebView> m_WebView = null;
        private readonly object m_SyncRoot;
        private readonly CMSListContent m_Item = null;
		private Style m_Style;
		private XC m_Root;

        public HtmlController() : base()
        {
            m_SyncRoot = new object();
        }
        /// <summary>
        /// OnCreateView dereferences m_Item and m_Style, so the controller must be built with this
        /// constructor before a view is created.
        /// </summary>
        public HtmlController(CMSListContent item, Style style) : this() { m_Item = item; m_Style = style; }

        public HtmlController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

		public override View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
		{
			m_Root = XC.G(inflater.Inflate(2130903115, container, false));
			m_Title = new GenericWeakReference<global::Android.Widget.TextView>(m_Root.G<global::Android.Widget.TextView>(2131427560));
			// A null name becomes an empty title; the name passes through WDI.Y and then WDI.Z.
			m_Title.TypedTarget.abc(WDI.Z(WDI.Y(m_Item.Name ?? string.Empty)), true);
			m_Title.TypedTarget.SetTextColor(m_Style.TitleColor);
			m_ImageView = new GenericWeakReference<DWImageView>(m_Root.G<DWImageView>(2131427606));
			// The image is shown only when ImageId is non-empty. A null or empty id sets it to
			// Gone, so it takes no space.
			if (!string.IsNullOrEmpty(m_Item.ImageId))
			{
				m_ImageView.TypedTarget.Visibility = ViewStates.Visible;
				m_ImageView.TypedTarget.ImageScaleType = DWImageView.EF.U;
				m_ImageView.TypedTarget.ImageUrl = m_Item.ImageId;
			}
			else
			{
				m_ImageView.TypedTarget.Visibility = ViewStates.Gone;
			}
			m_WebView = new GenericWeakReference<DWWebView>(m_Root.G<DWWebView>(2131427465));
			m_WebView.TypedTarget.Style = m_Style;
			m_WebView.TypedTarget.TZI = "";
			// The body comes from the item's "body" entry; a missing or non-string value loads an
			// empty body.
			m_WebView.TypedTarget.TZI((m_Item["body"] as string) ?? string.Empty, false);
			return m_Root;
		}

		public override void UBI()
		{
			base.UBI();
			m_WebView.TypedTarget.NotDestroyed(static webView => webView.OZI());
		}

		public override void NBI()
		{
			base.NBI();
			m_WebView.TypedTarget.NotDestroyed(static webView => webView.JZI());
		}


		public override void OnDestroyView()
		{
			// Cleanup runs only when a root exists, so a repeated call goes straight to the base.
			if (m_Root != null)
			{
				m_Root.X();
				m_Root = null;

				if (m_Title != null)
				{
					m_Title.Target = null;
				}

				if (m_ImageView != null)
				{
					m_ImageView.Target = null;
				}

				if (m_WebView != null)
				{
					m_WebView.Target = null;
				}
			}
			base.OnDestroyView();
		}
	}
}

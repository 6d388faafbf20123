/*
 * Fragment page that shows one CMS list item as a title, an optional image and HTML content,
 * styled by the given Style. The views are found in the inflated layout and held through weak
 * references. The web view is paused and resumed with the page's hide and show calls, and every
 * reference is dropped when the view is destroyed.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Util;
using Pelvedor;

namespace A
{
	internal sealed class KZN : BW
	{
		CMSListContent content;
		object syncRoot;
		MW rootView;
		GenericWeakReference<TextView> titleView;
		GenericWeakReference<DWImageView> imageView;
		GenericWeakReference<DWWebView> webView;
		Style style;

		/// <summary>
		/// Only this constructor chain creates syncRoot, and the Java-handle constructor leaves
		/// content, style and syncRoot unset.
		/// </summary>
		public KZN ()
		{
			syncRoot = new object ();
		}

		public KZN (CMSListContent content, Style style) : this ()
		{
			this.content = content;
			this.style = style;
		}

		public KZN (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			rootView = MW.GetInstance (inflater.Inflate (2130903115, container, false));
			titleView = new GenericWeakReference<TextView> (rootView.FindView<TextView> (2131493114));

			// A null name becomes an empty title.
			string title = content.Name ?? string.Empty;
			AndroidExtensions.ajh (titleView.TypedTarget, NDL.J (NDL.I (title)), true);
			titleView.TypedTarget.SetTextColor (style.TitleColor);

			imageView = new GenericWeakReference<DWImageView> (rootView.FindView<DWImageView> (2131493160));
			// An item without an image Id sets the image view to Gone, so it takes no layout
			// space.
			if (!string.IsNullOrEmpty (content.ImageId)) {
				imageView.TypedTarget.Visibility		= ViewStates.Visible;
				imageView.TypedTarget.ImageScaleType 	= DWImageView.ES.N;
				imageView.TypedTarget.ImageUrl 	= content.ImageId;
			} else {
				imageView.TypedTarget.Visibility		= ViewStates.Gone;
			}

			webView = new GenericWeakReference<DWWebView> (rootView.FindView<DWWebView> (2131493019));

			webView.TypedTarget.Style = style;
			webView.TypedTarget.ContentStyle	 = OJK.N (15252);
			// Content that is missing or not a string loads as an empty page.
			webView.TypedTarget.LoadHtml (content [OJK.N (16854)] as string ?? string.Empty, false);

			return rootView;
		}

		public override void OnHide ()
		{
			base.OnHide ();

			webView.TypedTarget.NotDestroyed (J => J.Pause ());
		}

		public override void OnShow ()
		{
			base.OnShow ();

			webView.TypedTarget.NotDestroyed (J => J.Resume ());
		}

		public override void OnDestroyView()
		{
			// The null check makes a repeated OnDestroyView skip cleanup, rootView.C runs before
			// the references are cleared, and base cleanup always runs last.
			if (rootView != null) {
				rootView.C ();
				rootView = null;

				if (titleView != null) {
	                titleView.Target = null;
	            }

				if (imageView != null) {
					imageView.Target = null;
				}

				if (webView != null) {
	                webView.Target = null;
	            }
			}

			base.OnDestroyView();
		}
	}
}

/*
 * Builds a content item view from an inflated layout: a title text, an optional image and an HTML
 * body in a web view, colored by the style given to the constructor. OnCreateView fills these
 * views from the item and holds them through weak references. OnShow and OnHide resume and pause
 * the web view, and OnDestroyView tears the view down and empties those references.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Pelvedor.Widgets;

namespace Pelvedor.Widgets
{
	
	class INFragment : BaseFragment
	{

		private CMSListContent currentItem;
		object cleanupLock;
		private BaseView view;

		private GenericWeakReference<TextView> tvText;

		private GenericWeakReference<DWImageView> ivImage;

		private GenericWeakReference<DWWebView> wvContent;
		private Style _style;

		public INFragment()
		{
			this.cleanupLock = new object();
		}

		/// <summary>
		/// Use this constructor for display: OnCreateView dereferences both currentItem and _style,
		/// which the other constructors leave null.
		/// </summary>
		public INFragment(CMSListContent cmsItem, Style style) : this()
		{
			this.currentItem = cmsItem;
			_style = style;
		}

		public INFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			view = BaseView.GetInstance(inflater.Inflate(Resource.Layout.list_item_content, container, false));

			tvText = new GenericWeakReference<TextView>(view.FindView<TextView>(Resource.Id.tvText));
			tvText.TypedTarget.SetNormalText((currentItem.Name ?? string.Empty).HtmlDecode().RemoveHtmlTags());
			tvText.TypedTarget.SetTextColor(_style.TitleColor);

			ivImage = new GenericWeakReference<DWImageView>(view.FindView<DWImageView>(Resource.Id.ivImage));

			// The image is shown only when the item has an image id; otherwise it is set to Gone
			// so it takes no layout space.
			if (!string.IsNullOrEmpty(currentItem.ImageId))
			{
				ivImage.TypedTarget.Visibility = global::Android.Views.ViewStates.Visible;
				ivImage.TypedTarget.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
				ivImage.TypedTarget.ImageUrl = currentItem.ImageId;
			}
			else
			{
				ivImage.TypedTarget.Visibility = global::Android.Views.ViewStates.Gone;
			}

			wvContent = new GenericWeakReference<DWWebView>(
				view.FindView<DWWebView>(Resource.Id.dwWebView)
			);
			wvContent.TypedTarget.Style = _style;
			// {0} and {1} are placeholders, and the CSS braces are doubled, which is how
			// string.Format writes literal braces.
			wvContent.TypedTarget.HtmlTemplate = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">{0}<style type='text/css'>body{{ word-wrap: break-word; }} img{{max-width:98%; margin-top:5px; margin-bottom:5px; border:0; }} </style></head><body><div id=\"divid\">{1}</div></body></html>";
			// A missing or non-string Text value loads as an empty body.
			wvContent.TypedTarget.LoadHtml(currentItem["Text"] as string ?? string.Empty);

			return view;
		}

		public override void OnHide()
		{
			base.OnHide();
			wvContent.TypedTarget.NotDestroyed(w => w.Pause());
		}

		public override void OnShow()
		{
			base.OnShow();
			wvContent.TypedTarget.NotDestroyed(w => w.Resume());
		}



		public override void OnDestroyView()
		{
			// Because view is set to null here, teardown runs only once; the weak references are
			// emptied after view.Destroy so they no longer point at destroyed widgets.
			if (view != null)
			{
				view.Destroy();
				view = null;

				if (tvText != null)
				{
					tvText.Target = null;
				}

				if (ivImage != null)
				{
					ivImage.Target = null;
				}

				if (wvContent != null)
				{
					wvContent.Target = null;
				}
			}

			base.OnDestroyView();
		}
	}
}

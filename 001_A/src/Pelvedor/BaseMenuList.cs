/*
 * Shows an ApplicationItem's children as a list of menu rows, optionally topped by an HTML header.
 * Once the activity is wired, the header is built from the item's text and style, and then the
 * children are handed to HandleResult. Tapping a row starts the activity for the child bound to
 * it.
 */
using System;
using System.Web;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Lang;

namespace Pelvedor
{
	partial class BaseMenuList<TViewHolder> : BaseList<ApplicationItem, LinearLayout, TViewHolder>
		where TViewHolder : Java.Lang.Object, IViewHolder<ApplicationItem>
	{
		/// <summary>
		/// Uses the shared List layout when the caller supplies only the cell layout.
		/// </summary>
		public BaseMenuList(int cellLayout) : this(cellLayout, Resource.Layout.List)
		{

		}

		// The rows show the children's captions and images, as in the twin VDSubMenuActivity.
		public BaseMenuList(int cellLayout, int layout) : base(i => i.Caption, null, i => i.Image, layout: layout, cellLayout: cellLayout)
		{

		}

		/// <summary>
		/// Xamarin.Android uses this constructor to wrap an existing Java instance from its JNI
		/// handle.
		/// </summary>
		public BaseMenuList(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{

		}

		#region Defaults

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			SetupHeader();

			// An item with no children shows only the header, if it has one.
			if (ApplicationItem != null && ApplicationItem.Children != null)
			{
				HandleResult(ApplicationItem.Children);
			}
		}

		global::Android.Webkit.WebView headerView;

		/// <summary>
		/// Adds nothing when the text is null or empty. The WebView spans the list width and wraps
		/// its content height, and its transparent background lets the list background show
		/// through.
		/// </summary>
		void SetupHeader()
		{
			string text = this["Tekst"];
			if (!string.IsNullOrEmpty(text))
			{
				headerView = new global::Android.Webkit.WebView(this.Context)
				{
					LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent,
						ViewGroup.LayoutParams.WrapContent)
				};

				headerView.SetBackgroundColor(Color.Transparent);
				// Entities in the text are decoded and newlines become <br /> tags. Body and link
				// colours come from the item's style, and an ImageBorder colour whose int value is
				// 0 falls back to black.
				var html = "<html>" +
				           "<head>" +
				           "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">" +
				           "</head>" +
				           "<body style=\"padding:10px; color:" +
				           this.ApplicationItem.Style.BodyColor.ToHtmlString() +
				           "; margin:0px;  font-size:14px;\">" +
				           "<div id=\"divid\">" + HttpUtility.HtmlDecode(text).Replace("\n", "<br />") + "</div>" +
				           "<style type=\"text/css\">" +
				           "a { " +
				           "text-decoration: none; color:" + this.ApplicationItem.Style.LinkColor.ToHtmlString() + "; " +
				           "} " +
				           "img{" +
				           "max-width:298px; " +
				           "margin-top:5px; margin-bottom:5px; " +
				           "border:1px solid:" + ((int)this.ApplicationItem.Style.Colors["ImageBorder"] == 0 ? Color.Black.ToHtmlString() : this.ApplicationItem.Style.Colors["ImageBorder"].ToHtmlString()) + ";" +
				           "} " +
				           "</style>" +
				           "</body>" +
				           "</html>";


				headerView.LoadDataWithBaseURL(null, html, "text/html", "UTF-8", null);

				ListView.AddHeaderView(headerView);
			}
		}

		protected override void ItemClick(TViewHolder view)
		{
			base.ItemClick(view);

			// Opens the child bound to the tapped row, after the base handling has run.
			StartActivity(view.DataObject);
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem item)
		{
			// Hands the item to MenuLayoutData.PreInitializeMenuWidget and adds nothing of its
			// own.
			MenuLayoutData.PreInitializeMenuWidget(item);
		}

		#endregion
	}
}

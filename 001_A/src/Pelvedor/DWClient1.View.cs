/*
 * List fragment whose rows are the child widget items of its ApplicationItem. When the item is
 * created, InitBody adds an optional HTML header built from the Body setting, and then the
 * children, if any, are handed to OnDataListChanged. Selecting a row opens that row's widget.
 */
namespace Pelvedor
{
	using System;
	using global::Android.Content;
	using global::Android.OS;
	using global::Android.Text;
	using global::Android.Text.Style;
	using global::Android.Util;
	using global::Android.Views;
	using global::Android.Widget;

	partial class WidgetListFragment<X> : AppKit2ListFragment<Pelvedor.APPModel_WidgetItem, LinearLayout, X> where X : Java.Lang.Object, IAppKitViewItem<Pelvedor.APPModel_WidgetItem>
    {
        private global::Android.Webkit.WebView webView1;

        #region Construct
        /// <summary>
        /// Chains to the two-argument constructor with Resource.Layout.DefaultWebContent as the
        /// second layout argument.
        /// </summary>
        public WidgetListFragment(int layoutResource) : this(layoutResource, Resource.Layout.DefaultWebContent) { }
        public WidgetListFragment(System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        #endregion

        #region Common
        protected override void OnItemCreated()
        {
            base.OnItemCreated();
            // InitBody runs before the children are passed on, so any header is already in the
            // list when the data arrives.
            InitBody();
            if (ApplicationItem != null)
                if (ApplicationItem.Children != null)
                    OnDataListChanged(ApplicationItem.Children);
        }

        #endregion

        #region Methods
        private void InitBody()
        {
            var body = this[Strings1.Body];
            // A null or empty Body adds no web view and no header.
            if (!string.IsNullOrEmpty(body))
            {
                webView1 = new global::Android.Webkit.WebView(Activity)
                {
                    LayoutParameters = new global::Android.Widget.AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };
                webView1.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

                // Placeholder {0} is the body color applied to all text, {1} is the link color,
                // and {2} is the HTML-decoded body with each newline turned into <br />, so "a\nb"
                // becomes "a<br />b". Doubled braces produce literal CSS braces, and images are
                // scaled to full width.
                var result = string.Format("<html style=\"background-color=transparent\">" +
                    "<head style=\"background-color=transparent\">" +
                    "<style media=\"screen\" style=\"background-color=transparent\">a {{color:{1};}} * {{color:{0}}}" +
                    " img {{ width:100% !important; height:auto; }} " +
                    "</style>" +
                    "</head>" +
                    "<body topmargin=\"0\" leftmargin=\"0\" marginwidth=\"0\" marginheight=\"0\" " +
                    "style=\"background: transparent;background-color: rgba(0,0,0,0.0);\">" +
                    "{2}" +
                    "</body></html>",
                    ApplicationItem.Style.BodyColor.ToHtmlString(false),
                    ApplicationItem.Style.LinkColor.ToHtmlString(false),
                    System.Web.HttpUtility.HtmlDecode(body).Replace("\n", "<br />"),
                    ((int)ApplicationItem.Style[Strings1.BackgroundColor] == 0 ? global::Android.Graphics.Color.Black : ApplicationItem.Style[Strings1.BackgroundColor]).ToHtmlString(false));
                // Loaded as UTF-8 HTML with no base URL, then added as a list header above the
                // rows.
                webView1.LoadDataWithBaseURL(null, result, "text/html", "UTF-8", null);
                ListView.AddHeaderView(webView1);
            }
        }
        #endregion

        #region Helpers
        protected override void OnItemSelected(X view)
        {
            base.OnItemSelected(view);
            OpenWidget(view.DataObject);
        }

        /// <summary>
        /// Only resolves the item, so it needs no fragment instance.
        /// </summary>
        public static void PreInitializeWidget(Pelvedor.APPModel_WidgetItem item)
        {
           item.ResolveItem();
        }
        #endregion
    }
}

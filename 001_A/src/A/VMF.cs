/*
 * Base list fragment for an item's children that can put an HTML header above the list. JF adds
 * the header first, then passes the children to MC when both the item and its children exist.
 */
using System;
using System.Web;

using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Pelvedor;

namespace A
{
    partial class VMF<THolder> : IN<JAF, LinearLayout, THolder> where THolder : Java.Lang.Object, EW<JAF>
    {
        WebView header;

        public VMF(int layout) : this(layout, Resource.Layout.pelvedor_list_item) { }
        public VMF(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void JF()
        {
            base.JF();
            AddHeader();
            if (ApplicationItem != null)
                if (ApplicationItem.Children != null)
                    MC(ApplicationItem.Children);
        }

        void AddHeader()
        {
            var html = this[IPC.D(192064)];
            // Without header HTML no WebView is created or added.
            if (String.IsNullOrEmpty(html)) return;

            // The locals typed as PS and IN select which RS member is meant: page.RS is passed to
            // the WebView constructor, and list.RS receives the header view.
            PS page = this;
            header = new WebView(page.RS);
            header.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            header.SetBackgroundColor(Color.Transparent);

            var textColor = ApplicationItem.Style.D[IPC.D(192771)];
            // The template is filled with body, link and text colours and the decoded HTML; a text
            // colour of 0 is replaced by black.
            var content = String.Format(IPC.D(192075),
                AndroidExtensions.ToHtmlString(ApplicationItem.Style.BodyColor, false),
                AndroidExtensions.ToHtmlString(ApplicationItem.Style.LinkColor, false),
                HttpUtility.HtmlDecode(html).Replace(IPC.D(97467), IPC.D(135376)),
                AndroidExtensions.ToHtmlString((int)textColor == 0 ? Color.Black : textColor, false));

            header.LoadDataWithBaseURL(null, content, IPC.D(119318), IPC.D(119386), null);

            IN<JAF, LinearLayout, THolder> list = this;
            list.RS.AddHeaderView(header);
        }

        protected override void JZ(THolder holder)
        {
            base.JZ(holder);
            // Typing the local as PS selects that type's RS, which is given the holder's
            // DataObject.
            PS page = this;
            page.RS(holder.DataObject);
        }

        public static void PreInitializeWidget(JAF item)
        {
            BTL.kcg(item);
        }
    }
}

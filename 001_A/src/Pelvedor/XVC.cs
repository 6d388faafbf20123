/*
 * Fills a screen made of a title text and a web view. When TBD runs, it sets the title's text and
 * color, then passes the content address to the web view. The title is read from PHD.G and the
 * address through this class's indexer, each with a key from RMB.C.
 */
using A;
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.Util;
using Android.Graphics;
using Pelvedor;
using Java.Util;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Java.Text;
using Android.Database;
using Android.Support.V4.Content;
using Android.Net;
using System.Security.Cryptography.X509Certificates;
using Java.Lang;
using ZXing;
using ZXing.QrCode;
using ZXing.Mobile;
using ZXing.Common;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Locations;
using Android.Gms.Common;
using Pelvedor.Entity;
using static Android.Support.V4.Widget.SwipeRefreshLayout;
using static Pelvedor.Utility;

namespace Pelvedor
{
    [XMC(2130903164)]
    [JMC(2131427447)]
    internal sealed class XVC : ET
    {
        private DWWebView _wvContent;
        private TextView _txtTitle;

        public XVC()
        {
        }

        /// <summary>
        /// Xamarin calls this form when it wraps an existing Java object, and the handle and
        /// ownership go unchanged to the base.
        /// </summary>
        protected XVC(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        [PMC(2131427465)]
        protected DWWebView wvContent { get => _wvContent; set => _wvContent = value; }
        [PMC(2131427445)]
        protected TextView txtTitle { get => _txtTitle; set => _txtTitle = value; }

        protected override void TBD()
        {
            // The base step runs first, and the views below are then used with no null check.
            base.TBD();
            this.txtTitle.Text = this.PageTitle;
            this.txtTitle.SetTextColor(ApplicationItem.BQ.TitleColor);

            this.wvContent.KVD = RMB.C(83294);
            this.wvContent.KVD(this.ContentUrl, false);
        }

        protected string ContentUrl
        {
            // The indexer's result comes back as is, with no fallback if the key has no value.
            get { return this[RMB.C(181120)]; }
        }

        protected string PageTitle
        {
            get { return this.PHD.G[RMB.C(183653)]; }
        }
    }
}

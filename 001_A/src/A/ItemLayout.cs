/*
 * Shows the items of an IFeed as a list of ZR rows over VKL data. While the screen is visible it
 * listens to the feed's success and error events and starts a refresh, and hiding it removes those
 * handlers, so OnShow and OnHide must stay paired. Tapping a row opens one shared article widget
 * that is given the tapped item and the feed's whole item list.
 */
using System;
using Pelvedor;
using Android.Widget;
using Android.Runtime;
using System.Collections.Generic;
using System.Net;

namespace A
{
    internal sealed class ItemLayout : BaseList<VKL, LinearLayout, ZR>
    {
        /// <summary>
        /// When this is null, every feed step is skipped and RefreshData falls back to the base
        /// list's own loading.
        /// </summary>
        private IFeed _feed;
        private GPL _articleWidget;

        public ItemLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public ItemLayout()
            : base(0x7f03004e, 0x7f0c0089, 0x7f030088, 0x7f03001d, 0x7f0c0087)
        {
            // An item whose N is null or empty yields an empty string, so image lookups never
            // receive null.
            GetImage = img => string.IsNullOrEmpty(img.N)
                ? string.Empty
                : img.N;
        }

        public override void OnShow()
        {
            base.OnShow();
            if (_feed != null)
            {
                CQN();
                // Handlers are attached before Refresh starts, so a result that arrives quickly is
                // not missed.
                _feed.FeedSuccess += FeedSuccessHandler;
                _feed.FeedError += FeedErrorHandler;
                JLN();
                BQN();
                _feed.Refresh(false);
            }
        }

        public override void OnHide()
        {
            base.OnHide();
            if (_feed != null)
            {
                // Detaching here matches the attach in OnShow; without it each new show would add
                // another copy of the handlers and handle every result several times.
                _feed.FeedSuccess -= FeedSuccessHandler;
                _feed.FeedError -= FeedErrorHandler;
            }
        }

        public override void RefreshData()
        {
            if (_feed != null)
            {
                // The result of this forced refresh comes back through FeedSuccessHandler or
                // FeedErrorHandler, not through the base data task.
                _feed.Refresh(true);
                return;
            }
            base.RefreshData();
        }

        internal override void HandleDataTaskCompleted()
        {
            base.HandleDataTaskCompleted();
            base.YIN = true;
            MQN();
        }

        internal override void HandleDataTaskFailed()
        {
            base.HandleDataTaskFailed();
            base.YIN = false;
        }

        protected override void ItemClick(ZR holder)
        {
            // The widget is built on the first tap and then reused; only its arguments change.
            if (_articleWidget == null)
            {
                _articleWidget = ApplicationItem.BT(AK.J[OJK.N(76384)], typeof(CFL), true, null, null);
            }
            VKL widgetObject = holder.DataObject;
            if (widgetObject != null)
            {
                _articleWidget.Arguments[OJK.N(76384)] = widgetObject;
                _articleWidget.Arguments[OJK.N(76395)] = _feed.GetItems();
                VZ.Q(_articleWidget, widgetObject);
                ShowChild(_articleWidget, true);
            }
        }

        private void FeedSuccessHandler(IFeed feed)
        {
            SQN(_feed.GetItems());
            ILN();
            EmptyText = AK.J[OJK.N(76408)];
        }

        private void FeedErrorHandler(IFeed feed, object errorData, CAL request)
        {
            Exception exception = errorData as Exception;
            // One exact error message is logged through QL, and any other error data goes to U.
            if (exception != null && exception.Message == OJK.N(27117))
            {
                YK.QL(OJK.N(76449), new object[0]);
            }
            else
            {
                YK.U(OJK.N(76516), new object[]
                {
                    errorData
                });
            }
            // An empty list is set only when there is no data yet, so items from an earlier
            // success stay visible after a failed refresh.
            if (Data == null)
            {
                SQN(new List<VKL>());
            }
            ILN();
            WebException webExceptionResponse = errorData as WebException;
            // Web errors end here: a bad-request status or no response sets the empty text, any
            // other status leaves it, and none of them reach KLN.
            if (webExceptionResponse != null)
            {
                if (webExceptionResponse.Response != null)
                {
                    bool isRequestError = (webExceptionResponse.Response as HttpWebResponse).StatusCode == HttpStatusCode.BadRequest;
                    if (isRequestError == true)
                    {
                        EmptyText = AK.J[OJK.N(76408)];
                    }
                }
                else
                {
                    EmptyText = AK.J[OJK.N(76408)];
                }
                return;
            }
            // If the error data is not an Exception, an empty string is formatted in.
            KLN(String.Format(OJK.N(76567), ((exception != null ? exception.ToString() : null) ?? String.Empty)), new object[] { false });
        }

        protected override void DrawCell(int position, ZR holder, VKL dataItem)
        {
            base.DrawCell(position, holder, dataItem);
            var articleHolder = holder;
            bool hasAccount = (dataItem.J != null);
            // A null J gives an empty account, and T gets a fixed prefix, so a null T still yields
            // the prefix alone.
            string _account = String.Empty;
            if (hasAccount)
            {
                _account = (dataItem.J ?? String.Empty);
            }
            articleHolder.YIN(_account, OJK.N(76634) + (dataItem.T ?? String.Empty), dataItem.Y, NDL.aou(dataItem.D), dataItem);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            var category = CM;
            if (category != null)
            {
                AndroidExtensions.T(category, ApplicationItem.OT, "");
                category.SetTextColor(ApplicationItem.OT.BodyColor);
                category.SetBackgroundColor(ApplicationItem.OT.C[OJK.N(38271)]);
            }
        }
    }
}

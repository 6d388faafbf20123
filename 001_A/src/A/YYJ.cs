/*
 * An Android list screen that shows ZYJ items supplied by an MYJ source. While visible, it is
 * subscribed to the source's loaded and failed events and asks the source to EM; hiding it removes
 * both handlers. A successful load passes the source's ONT list to RDT. A failure first makes sure
 * Data is at least an empty list, then picks what the empty view says from the kind of error.
 * Tapping a row opens one reused detail item that receives the tapped item and the whole list.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Android.Graphics;
using System.Net;

namespace A
{
    internal sealed class YYJ : BaseList<ZYJ, LinearLayout, VL>
    {
        MYJ source;
        static Func<ZYJ, string> imageUrlSelector;
        XGT detailItem;

        public YYJ(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        /// <summary>
        /// The selector is static and built once, so every instance shares the same GetImage
        /// delegate.
        /// </summary>
        public YYJ() : base(2130903118, 2131427447, 2130903168, 2130903069, 2131427445)
        {
            if (imageUrlSelector == null) imageUrlSelector = item => GetImageUrl(item);
            GetImage = imageUrlSelector;
        }
        public override void OnShow()
        {
            base.OnShow();
            if (source != null)
            {
                // The handlers are attached before source.EM runs, so a load that finishes during
                // that call still reaches OnLoaded.
                ODT();
                source.VFJ += OnLoaded;
                source.SFJ += OnLoadFailed;
                DDT();
                LDT();
                source.EM();
            }
        }
        public override void OnHide()
        {
            base.OnHide();
            if (source != null)
            {
                // These removals mirror the attachments made in OnShow; without them a hidden
                // screen keeps receiving source events.
                source.VFJ -= OnLoaded;
                source.SFJ -= OnLoadFailed;
            }
        }
        public override void RefreshData()
        {
            if (source != null)
            {
                // With a source, a refresh forces the source to reload instead of using the base
                // data task.
                source.EM(true);
            }
            else
            {
                base.RefreshData();
            }
        }

        internal override void HandleDataTaskCompleted()
        {
            base.HandleDataTaskCompleted();
            base.YKT = true;
            YDT();
        }
        internal override void HandleDataTaskFailed()
        {
            base.HandleDataTaskFailed();
            base.YKT = false;
        }

        protected override void ItemClick(VL holder)
        {
            // The detail item is created on the first tap only and reused afterwards, with fresh
            // arguments on each tap.
            if (detailItem == null) detailItem = ApplicationItem.CreateChild(IZT.U[BWU.J(214864)], typeof(JVJ), true);
            var tweet = holder.DataObject;
            if (tweet != null)
            {
                detailItem.Arguments[BWU.J(214864)] = tweet;
                // The detail item gets the full merged list along with the tapped item.
                detailItem.Arguments[BWU.J(214875)] = source.ONT();
                XGT item = CUJ.G(detailItem, tweet);
                WCT(detailItem, true);
            }
        }

        void OnLoaded(MYJ sender)
        {
            RDT(source.ONT());
            ADT();
            EmptyText = IZT.U[BWU.J(214888)];
        }
        void OnLoadFailed(MYJ sender, object error, SSJ info)
        {
            var e = error as Exception;
            if (e != null && e.Message == BWU.J(113385))
                PET.TJ(BWU.J(214929));
            else PET.O(BWU.J(214996), error);
            // Data is set to an empty list when none exists yet, so ADT works on a list rather
            // than null.
            if (Data == null)
            {
                RDT(new List<ZYJ>());
            }
            ADT();
            var w = error as WebException;
            if (w != null)
            {
                if (w.Response != null)
                {
                    // An HTTP 400 response shows the same empty text as a successful empty load;
                    // any other HTTP status returns without changing EmptyText.
                    if ((int)(w.Response as HttpWebResponse).StatusCode == 400)
                    {
                        EmptyText = IZT.U[BWU.J(214888)];
                        return;
                    }
                }
                else EmptyText = IZT.U[BWU.J(214888)];
                return;
            }
            // Only non-web errors reach this point, and they are shown through UCT with their full
            // text, or an empty string if the error is not an Exception.
            UCT(string.Format(BWU.J(215047), (error as Exception)?.ToString() ?? string.Empty), false);
        }

        protected override void DrawCell(int position, VL holder, ZYJ item)
        {
            base.DrawCell(position, holder, item);
            var view = holder;
            view.YKT(item.D ?? string.Empty, BWU.J(215114) + item.C ?? string.Empty, item.H, QHT.apv(item.N), item);
        }
        public override void ApplyTheme()
        {
            base.ApplyTheme();
            var label = OR;
            if (label != null)
            {
                label.H(ApplicationItem.DP);
                label.SetTextColor(ApplicationItem.DP.BodyColor);
                label.SetBackgroundColor(ApplicationItem.DP.H[BWU.J(123281)]);
            }
        }
        static string GetImageUrl(ZYJ item)
        {
            // A null URL is turned into an empty string; any other value is returned unchanged.
            if (string.IsNullOrEmpty(item.U)) return string.Empty;
            return item.U;
        }
    }
}

/*
 * Lists RXD videos, with an optional header built from VXD.X(ApplicationItem). A tap opens one
 * reused SCX detail item filled with the tapped video and the whole loaded list. When qu is set
 * and exactly one item is loaded, OFD opens that item by raising YXX, falling back to the base
 * behaviour if that throws. EFD must run before XFD, ApplyTheme and OnDestroyView, which use the
 * header views it inflates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
	// This view is a list of content from the itemType={InternalVideo, Video}
	[QD("Video")]
	[QD("InternalVideo", 0)]
	internal partial class XIX : HK<RXD, LinearLayout, IIX<RXD>>, LU
    {
		private HVX _detailItem;
		private GP _header;
		private TextView _titleText;
		private TextView _subTitleText;
		private TextView _informationText;
		private View _divider;

		public XIX() : this(2130903181) { }

        public XIX(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void EFD()
        {
            base.EFD();

			var inflater = LayoutInflater.From(((QY) this).ERD);
			// Without an inflater the header fields stay null.
			if (inflater == null) return;
	        // Inflated with this.NJ as layout parent but not attached; the header joins the list
	        // only in XFD.
	        _header = GP.N(inflater.Inflate(2130903180, this.NJ, false));
	        _titleText = _header.N<TextView>(2131427801);
	        _subTitleText = _header.N<TextView>(2131427803);
	        _informationText = _header.N<TextView>(2131427802);
	        _divider = _header.N<View>(2131427804);
        }

        protected override void XFD()
        {
            base.XFD();
			
            // The header is added to the list only when this returns info.
            var cmsHeaderInfo = VXD.X(ApplicationItem);

			// Attach Header
			if (cmsHeaderInfo != null) {
				((HK<RXD, LinearLayout, IIX<RXD>>) this).ERD.AddHeaderView(_header);

				var title = _titleText.ajg(cmsHeaderInfo.G, true);
				var subTitle = _subTitleText.ajg(cmsHeaderInfo.X, true);
				// One lookup string is used for exactly 1, and another for every other count,
				// including 0.
				var information = _informationText.ajg(string.Format(GB.I[HNB.D(13153)], cmsHeaderInfo.D, cmsHeaderInfo.D != 1 ? GB.I[HNB.D(79181)] : GB.I[HNB.D(18699)]), false);
			}

			var task = this.GDD<object>(ParseItems, false).ConfigureAwait(false);
        }

		public override void OnDestroyView()
		{
			_header.J();
			_header = null;
			
			base.OnDestroyView();
		}


		/// <summary>
		/// Raised by OpenSingleItem with the application item and the prepared detail item.
		/// </summary>
		public event EventHandler<HND> YXX;


		internal override void OFD()
		{
			if (qu != null) {
				// With exactly one loaded item, opening it is posted through ZL.NX and base.OFD is
				// skipped.
				if (((YK<RXD>) this).ERD.Count == 1) {
					ZL.NX(OpenSingleItem);
					return;
				}
			}
			base.OFD();
		}

		private void OpenItem(RXD item) => ((QY) this).ERD(CreateDetailItem(item));

		private HVX CreateDetailItem(RXD item)
		{
			// Created once, then refilled on each open with the item, the full loaded list and the
			// TDD flag.
			if (_detailItem == null)
				_detailItem = VXD.X(ApplicationItem, typeof(SCX));
			VXD.X(_detailItem, item, ((YK<RXD>) this).ERD.ToList());
			YZX.D(_detailItem, HNB.D(45215), TDD);
			TW.X(_detailItem, item);
			return _detailItem;
		}
		
		protected override void BFD(int position, IIX<RXD> holder, RXD item)
		{
			base.BFD(position, holder, item);
			
			var date = holder.TextViewPlacedAt.ajg(item.UploadDate, true);
			var views = holder.TextViewNumberOfViews.ajg(string.Format(HNB.D(13153), item.XX(), item.Views == 1 ? GB.I[HNB.D(18404)] : GB.I[HNB.D(78835)]), false);
		}

		protected override void DFD(IIX<RXD> holder)
		{
			base.DFD(holder);
			OpenItem(holder.DataObject);
		}

		protected override void WFD(object sender, EventArgs e)
		{
			base.WFD(sender, e);
			// Scrolling past the header is posted through ZL.NX rather than run at once.
			ZL.NX(ScrollPastHeader);
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();
			_titleText.SetTextColor(ApplicationItem.Style.TitleColor);
			_subTitleText.SetTextColor(ApplicationItem.Style.BodyColor);
			_informationText.SetTextColor(ApplicationItem.Style.SubTitleColor);
			_divider.SetBackgroundColor(ApplicationItem.Style.J[HNB.D(79194)]);
		}

		private IList<RXD> ParseItems(object data) => VXD.X(data, ApplicationItem);

		private void OpenSingleItem()
		{
			var detailItem = CreateDetailItem(((YK<RXD>) this).ERD[0]);

			// If raising YXX throws, the base behaviour runs instead.
			try { EM.X<HND>(YXX, this, () => new HND(ApplicationItem, detailItem)); }
			catch { base.OFD(); }
		}

		private void ScrollPastHeader()
		{
			var listView = ((HK<RXD, LinearLayout, IIX<RXD>>) this).ERD;
			// Acts only when ajd() is false and the list has a header view.
			if (!listView.ajd()) {
				if (listView.HeaderViewsCount > 0)
					listView.SetSelectionAfterHeaderView();
			}
		}
	}
}
